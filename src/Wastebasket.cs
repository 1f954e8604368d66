/*
 * Tapping the wastebasket sends the waiter to it unless the game is paused. On arrival the waiter
 * throws away every dish it holds.
 */
using UnityEngine;

public class Wastebasket : InputBase
{
    public AudioClip click_sound;

    public void OnWaiterAction()
    {
        Waiter.Instance.ReleaseDishes();
    }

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
