using UnityEngine;

/// <summary>
/// Each frame, unless locked, hands a tap to the InputBase components under it until one returns true.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static InputManager Instance;

	private bool locked;

	void Awake()
	{
		Instance = this;
	}

	public void LockListener( bool _lock )
	{
		locked = _lock;
	}

	void Update()
	{
		if( locked || !Input.GetMouseButtonDown( 0 ) )
		{
			return;
		}

		Vector2 point = Camera.main.ScreenToWorldPoint( Input.mousePosition );
		Collider2D[] hits = Physics2D.OverlapPointAll( point );
		for( int i = 0; i < hits.Length; ++i )
		{
			InputBase input = hits[ i ].GetComponent< InputBase >();
			if( input != null && input.OnTouchDown( point ) )
			{
				break;
			}
		}
	}
}
