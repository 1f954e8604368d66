/*
 * Drives the single waiter, who moves over the waypoint graph to tables, bar places and the
 * wastebasket, carries up to two dishes, and hands them over or throws them away. PathToObject
 * picks the shortest reachable waypoint tied to the tapped object and starts a MovementController
 * tween, then runs that object's action on arrival. If the waiter already stands on one of those
 * points, the action runs at once. Hand slots are structs, so every change is written back into
 * hands_dishes. Init reads the first waypoint and the rollers upgrade, so both must be ready
 * before it runs.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class Waiter : MonoBehaviour
{
	private const int hands_count = 2;

	public static Waiter Instance;

	[System.Serializable]
	public struct WaiterSkeletonAnimation
	{
		public SkeletonAnimation head_animation;
		public SkeletonAnimation left_hand_animation;
		public SkeletonAnimation right_hand_animation;
		public SkeletonAnimation legs_animation;
	}

	public WaiterSkeletonAnimation waiter_animation;

	/// <summary>
	/// One slot per hand. pos is the hand's local offset, and dish is set only while is_busy is
	/// true.
	/// </summary>
	private struct HandsDishes
	{
		public Vector3 pos;
		public bool is_busy;
		public Dish dish;
		public SkeletonAnimation hand_animation;
	}

	public AudioSource source;
	public AudioClip moving_sound;
	public AudioClip take_dish_sound;
	public AudioClip put_dish_sound;
	public AudioClip trash_dish_sound;

	private WaiterState state;
	public WaiterState State
	{
		get { return state; }
	}

	public bool IsMoving
	{
		get { return state == WaiterState.MOVING; }
	}

	private Vector3 stay_point;
	private Vector3 prev_position;

	private HandsDishes[] hands_dishes;

	void Awake()
	{
		Instance = this;
	}

	public void Init()
	{
		SetupMovespeed();

		stay_point = Ways.Instance.waypoints[ 0 ].point;
		prev_position = stay_point;

		transform.position = stay_point;

		hands_dishes = new HandsDishes[ hands_count ];
		for( int i = 0; i < hands_count; ++i )
		{
			var hd = new HandsDishes();
			// Index 0 is the left hand at x -0.5, and index 1 is the right hand at +0.5.
			hd.pos = new Vector3( i == 0 ? -0.5f : 0.5f, 0.5f, -0.1f );
			hd.is_busy = false;
			hd.hand_animation = i == 0 ? waiter_animation.left_hand_animation : waiter_animation.right_hand_animation;
			hd.hand_animation.state.SetAnimation( 0, "handIdle", true );

			hands_dishes[ i ] = hd;
		}

		waiter_animation.head_animation.state.SetAnimation( 0, "Idel", true );
		waiter_animation.legs_animation.state.SetAnimation( 0, "default", true );

		StateStanding();
	}

	/// <summary>
	/// The rollers level chooses the movespeed and the legs skin, whose name is the level plus one.
	/// For example, level 0 gives skin "1". Reset applies the new skin.
	/// </summary>
	private void SetupMovespeed()
	{
		var waiter_roller = Upgrades.Instance.waiter_rollers[ Upgrades.Instance.WaiterRollersLevel ];

		MovementController.SetWaiterMovespeed( waiter_roller.movespeed );

		waiter_animation.legs_animation.initialSkinName = ( Upgrades.Instance.WaiterRollersLevel + 1 ).ToString();
		waiter_animation.legs_animation.Reset();
	}

	public void Release()
	{

	}

	public void Pause( bool _pause )
	{
		waiter_animation.head_animation.state.TimeScale = _pause ? 0 : 1;
		waiter_animation.left_hand_animation.state.TimeScale = _pause ? 0 : 1;
		waiter_animation.right_hand_animation.state.TimeScale = _pause ? 0 : 1;
		waiter_animation.legs_animation.state.TimeScale = _pause ? 0 : 1;

		// Transform tweens are paused or resumed only while moving, because the waiter has no
		// tween while standing.
		if( state == WaiterState.MOVING )
		{
			if( _pause )
			{
				transform.DOPause();
			}
			else
			{
				transform.DOPlay();
			}
		}
	}

	public void SetState( WaiterState _state )
	{
		state = _state;
	}

	/// <summary>
	/// Faces the waiter along horizontal motion by setting the sign of scale.x. For example,
	/// scale.x 1 while moving left becomes -1. Purely vertical motion keeps the current facing.
	/// </summary>
	public void OnMove()
	{
		var new_position = transform.position;

		var deltapos = (new_position - prev_position);
		if( deltapos.x != 0 )
		{
		    var scale = transform.localScale;
			scale.x = Mathf.Abs(scale.x) * Mathf.Sign(deltapos.x);

		    transform.localScale = scale;
		}

		prev_position = new_position;
	}

	public void OnStand()
	{

	}

	public void StateMoving( Vector3[] path, float dist, TweenCallback callback = null )
	{
		// Move requests that arrive during a walk are dropped.
		if( IsMoving )
		{
			return;
		}

		SetState( WaiterState.MOVING );

		waiter_animation.legs_animation.state.SetAnimation( 0, "rolling", true );

		MovementController.WaiterMovement( transform, path ).OnComplete( () =>
		{
			// stay_point becomes the last path point, which PathToObject compares against to tell
			// that the waiter is already at a target.
			StateStanding();
			stay_point = path[ path.Length - 1 ];

			if( callback != null )
			{
				callback();
			}
		});
	}

	public void StateStanding()
	{
		SetState( WaiterState.STANDING );
		transform.DOKill();

		waiter_animation.legs_animation.state.SetAnimation( 0, "default", true );
	}

	public bool CanTakeDish()
	{
		for( int i = 0; i < hands_count; ++i )
		{
			if( !hands_dishes[ i ].is_busy )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Takes a dish only from an occupied place and only if a hand is free, using the first free
	/// hand. The dish sits 0.15 outward and 0.225 up from that hand's position.
	/// </summary>
	public void TakeDish( BarPlace bar_place )
	{
		if( !bar_place.IsPlaceFree && CanTakeDish() )
		{
			var dish = bar_place.GetDish();

			for( int i = 0; i < hands_count; ++i )
			{
				var hd = hands_dishes[ i ];
				if( !hd.is_busy )
				{
					hd.is_busy = true;
					hd.hand_animation.state.SetAnimation( 0, "holdingItem", true );
					hd.dish = dish;

					dish.TakeWithWaiter( this, hd.pos + ( i == 0 ? Vector3.left : Vector3.right ) * 0.15f + Vector3.up * 0.225f );

					hands_dishes[ i ] = hd;

					AudioController.PlaySound(take_dish_sound);

					break;
				}
			}

			// The place is reset and the playground notified once, after the dish has moved to a
			// hand.
			bar_place.ResetDish();

			PlaygroundController.Instance.PlaceReadyDish();
		}
	}

	public bool HasDish( Sprite target )
	{
		for( int i = 0; i < hands_count; ++i )
		{
			var hd = hands_dishes[ i ];
			if( hd.is_busy )
			{
				// Matches by the sprite on the held dish's SpriteRenderer.
				var spr = hd.dish.GetComponent< SpriteRenderer >();
				if( spr.sprite.Equals( target ) )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Empties and returns the first busy hand whose dish matches the target, or returns null if
	/// none matches.
	/// </summary>
	public Dish GiveDish( Sprite target )
	{
		for( int i = 0; i < hands_count; ++i )
		{
			var hd = hands_dishes[ i ];
			if( hd.is_busy )
			{
				var dish = hd.dish;
				if( dish.CompareDish( target ) )
				{
					hd.hand_animation.state.SetAnimation( 0, "handIdle", true );

					hd.is_busy = false;
					hd.dish = null;
					
					hands_dishes[ i ] = hd;

					AudioController.PlaySound(put_dish_sound);

					return dish;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Each held dish is removed from the playground, with one trash sound per dish.
	/// </summary>
	public void ReleaseDishes()
	{
		for( int i = 0; i < hands_count; ++i )
		{
			var hd = hands_dishes[ i ];
			if( hd.is_busy )
			{
				PlaygroundController.Instance.RemoveDish( hd.dish );

				hd.is_busy = false;
				hd.hand_animation.state.SetAnimation( 0, "handIdle", true );
				hd.dish = null;
				
				hands_dishes[ i ] = hd;

				AudioController.PlaySound(trash_dish_sound);
			}
		}
	}

	public void PathToObject( GameObject obj )
	{
		if( IsMoving )
		{
			return;
		}

		// Distances below are summed in x and y only.
		var points = Ways.Instance.GetPointWithObject( obj );
		var _path = new Vector3[0];
		var _path_dist = float.PositiveInfinity;

		Table table = obj.GetComponent< Table >();
		BarPlace bar_place = obj.GetComponent< BarPlace >();
		Wastebasket basket = obj.GetComponent< Wastebasket >();

		for( int i = 0; i < points.Count; ++i )
		{
			// If the waiter already stands on any of the object's points, the action runs
			// immediately and no path is searched.
			if( stay_point.Equals( points[ i ] ) )
			{

				if( table != null )
				{
					table.OnWaiterAction();
				}
				else if( bar_place != null )
				{
					TakeDish( bar_place );
				}
				else if( basket != null )
				{
					basket.OnWaiterAction();
				}

				return;
			}

			var path = Ways.Instance.FindPath( stay_point, points[ i ] );
			var dist = 0f;
			for( int j = 0; j < path.Length - 1; ++j )
			{
				dist += Vector2.Distance( path[ j ], path[ j + 1 ] );
			}
			// An empty path means FindPath gave up on this point.
			if( path.Length > 0 && dist < _path_dist )
			{
				_path_dist = dist;
				_path = path;
			}
		}

		// With no reachable point the waiter stays put and no action runs.
		if( _path.Length == 0 )
		{
			return;
		}

		// The same dispatch as above runs after the tween completes, checking table first, then
		// bar place, then basket.
		StateMoving( _path, _path_dist, () =>
		{
			if( table != null )
			{
				table.OnWaiterAction();
			}
			else if( bar_place != null )
			{
				TakeDish( bar_place );
			}
			else if( basket != null )
			{
				basket.OnWaiterAction();
			}
		} );
	}

	public void Process()
	{
		switch ( state )
		{
			case WaiterState.MOVING:
			{
				OnMove();
			}
			break;

			case WaiterState.STANDING:
			{
				OnStand();
			}
			break;
		}
	}
}
