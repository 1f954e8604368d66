using UnityEngine;

/// <summary>
/// A script that answers taps; InputManager hands it the tap point and stops at the first one that returns true.
/// </summary>
public abstract class InputBase : MonoBehaviour
{
	public abstract bool OnTouchDown( Vector2 point );
}
