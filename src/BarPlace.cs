using UnityEngine;

/// <summary>
/// One place on the bar that holds a cooked dish until the waiter takes it.
/// </summary>
public class BarPlace : InputBase
{
	public AudioClip click_sound;

	private Dish dish;

	public bool IsPlaceFree
	{
		get { return dish == null; }
	}

	public void SetDish( Dish _dish )
	{
		dish = _dish;
	}

	public Dish GetDish()
	{
		return dish;
	}

	public void ResetDish()
	{
		dish = null;
	}

	/// <summary>
	/// Touches are rejected while paused. Otherwise the waiter travels here and takes the dish on arrival.
	/// </summary>
	public override bool OnTouchDown( Vector2 point )
	{
		if( PlaygroundController.Instance.IsPaused )
		{
			return false;
		}

		Waiter.Instance.PathToObject( gameObject );

		AudioController.PlaySound( click_sound );

		return true;
	}
}
