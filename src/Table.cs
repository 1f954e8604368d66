/*
 * A table that seats customers and collects their dishes and money while busy, then pays out when
 * it is cleared. A tap either sends the selected waiting customer to a free table and marks it
 * BUSY, or sends the waiter to the table. When the waiter arrives, OnWaiterAction passes the
 * action to the seated customers while BUSY, or clears the table while CLEANING. StateFree removes
 * the table's dishes from the playground, pays the stored money to the playground and shows a
 * floating "$" label. Init must run before the other methods because it creates the customer and
 * dish lists.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Table : InputBase
{
	private TableState state;
	public TableState State
	{
		get { return state; }
	}

	private List< Customer > customers;
	private List< Dish > dishes;

	public Transform left_chair;
	public Transform right_chair;

	private int money;

	private Vector3 base_text_pos = new Vector3( 0, 0.7f, -0.2f );
	private Vector3 move_text_pos = new Vector3( 0, 2f, -0.2f );
	public TextMesh money_text;

	public SpriteRenderer table_render;
	public SpriteRenderer chair_left_render;
	public SpriteRenderer chair_right_render;

	public SpriteRenderer tablecloth_render;
	public SpriteRenderer flowers_render;

	public int[] upgrade_levels;

	public AudioClip click_sound;
	public AudioClip clean_table_sound;

	// Use this for initialization
	public void Init()
	{
		SetState( TableState.FREE );

		customers = new List< Customer >();
		dishes = new List< Dish >();
		money = 0;
		money_text.gameObject.SetActive( false );
		money_text.transform.localPosition = base_text_pos;

		ActivateIfUpgradeLevel();
	}

	/// <summary>
	/// Shows the table only when the current table upgrade level appears in upgrade_levels. For
	/// example, with {2,3} and TableLevel 1 the table is hidden, and with an empty array it is
	/// always hidden.
	/// </summary>
	private void ActivateIfUpgradeLevel()
	{
	    var active = false;
		for( int i = 0; i < upgrade_levels.Length; ++i )
		{
			if( upgrade_levels[ i ] == Upgrades.Instance.TableLevel )
			{
				active = true;
			}
		}

        gameObject.SetActive( active );
	}

	public void SetFlowers( Sprite flowers )
	{
		flowers_render.sprite = flowers;
	}

    public void Release()
	{
		customers.Clear();
		dishes.Clear();

		money_text.gameObject.SetActive( false );
	}

	public void AddCustomer( Customer _customer )
	{
		customers.Add( _customer );
	}

	public void AddDish( Dish _dish )
	{
		dishes.Add( _dish );
	}

	public Vector3 GetRandomChairPosition()
	{
		// Random.Range over 0..1 compared with 0.5 picks the left chair about half the time.
		return GetChairPosition( Random.Range( 0f, 1f ) > 0.5f );
	}

	public Vector3 GetChairPosition( bool left )
	{
		return left ? GetLeftChairPosition() : GetRightChairPosition();
	}

    public GameObject GetChair( bool left )
    {
        return left ? left_chair.gameObject : right_chair.gameObject;
    }

    /// <summary>
    /// The seat point is half a unit below the chair and 0.2 toward the camera (Vector3.back is
    /// -z). The left seat is shifted right and the right seat shifted left, so the two mirror each
    /// other.
    /// </summary>
    private Vector3 GetLeftChairPosition()
    {
        return left_chair.position - Vector3.up * 0.5f + Vector3.back * 0.2f + Vector3.right * 0.2f;
    }

    private Vector3 GetRightChairPosition()
    {
        return right_chair.position - Vector3.up * 0.5f + Vector3.back * 0.2f + Vector3.left * 0.2f;
    }

    private void ShowMoney( int _money )
    {
    	money_text.text = "$ " + _money.ToString();
    	money_text.gameObject.SetActive( true );

    	// The label is reset to scale zero at the base position so that each payout restarts the
    	// animation. It pops in over 0.5 s while rising for 1 s, then shrinks over 0.3 s and is
    	// hidden.
    	money_text.transform.localScale = Vector3.zero;
    	money_text.transform.localPosition = base_text_pos;
    	money_text.transform.DOScale( Vector3.one, 0.5f ).SetEase( Ease.OutBack );
    	money_text.transform.DOLocalMove( move_text_pos, 1f ).SetEase( Ease.InOutSine ).OnComplete( () => 
    		{
    			money_text.transform.DOScale( Vector3.zero, 0.3f ).SetEase( Ease.InBack ).OnComplete( () => 
    				{
    					money_text.gameObject.SetActive( false );
    				});
    		});
    }

    public void SetState( TableState _state )
    {
		state = _state;
    }
    
    public void AddMoney( int _money )
    {
    	money += _money;
    }

    public void StateFree()
    {
    	for( int i = 0; i < dishes.Count; ++i )
    	{
    		PlaygroundController.Instance.RemoveDish( dishes[ i ] );
    	}

    	// Money is paid and shown only when it is positive, so a table that earned nothing clears
    	// silently.
    	if( money > 0 )
    	{
    		PlaygroundController.Instance.AddMoney( money );

    		ShowMoney( money );
    	}

    	money = 0;

    	dishes.Clear();
    	customers.Clear();

    	SetState( TableState.FREE );
    }

    /// <summary>
    /// Only the customers are dropped here. Dishes and money stay so that the later StateFree can
    /// still remove the dishes and pay out.
    /// </summary>
    public void StateCleaning()
    {
    	customers.Clear();

    	SetState( TableState.CLEANING );
    }

    public void OnWaiterAction()
    {
    	// A FREE table ignores the waiter's arrival.
    	switch ( state )
    	{
	    	case TableState.BUSY:
	    	{
				for( int i = 0; i < customers.Count; ++i )
				{
					customers[ i ].OnWaiterAction();
				}
	    	}
	    	break;

	    	case TableState.CLEANING:
	    	{
		    	StateFree();
				AudioController.PlaySound( clean_table_sound );
	    	}
	    	break;

	    	case TableState.FREE:
	    	{

	    	}
	    	break;
    	}
    }

    /// <summary>
    /// Returns false while paused so the touch is not consumed. Otherwise the click plays and the
    /// touch counts as handled.
    /// </summary>
    public override bool OnTouchDown( Vector2 point )
    {
		if( PlaygroundController.Instance.IsPaused )
		{
			return false;
		}

		AudioController.PlaySound( click_sound );

		// Only a free table accepts a selected customer, and only one whose state is
		// WAITING_TABLE. If the table is busy or cleaning, or nothing is selected, the waiter
		// walks here instead. A free table whose selected customer is not waiting does nothing
		// beyond the click.
		if( state == TableState.FREE && PlaygroundController.Instance.HasSelectedCustomer() )
		{
			if( PlaygroundController.Instance.GetSelectedCastomer().State == CustomerState.WAITING_TABLE )
			{
				var cust = PlaygroundController.Instance.GetSelectedCastomer();
				cust.StateMoving( this, false );

				PlaygroundController.Instance.ResetSelectedCustomer();

				PlaygroundController.Instance.WaitingCustomersPositions( true );

				SetState( TableState.BUSY );
			}
		}
		else
		{
			Waiter.Instance.PathToObject( gameObject );
		}

		return true;
    }

    /// <summary>
    /// The sprite arrays are indexed by levels clamped to 0..3, so each array needs at least four
    /// entries. The tablecloth is visible only from decorations level 1.
    /// </summary>
    public void SetupSprites()
    {
    	table_render.sprite = Upgrades.Instance.tables_sprites[ Upgrades.Instance.TableLevel ];
    	chair_left_render.sprite = Upgrades.Instance.chairs_sprites[ Upgrades.Instance.ChairLevel ];
    	chair_right_render.sprite = Upgrades.Instance.chairs_sprites[ Upgrades.Instance.ChairLevel ];

    	tablecloth_render.sprite = Upgrades.Instance.tablesclothes_sprites[ Upgrades.Instance.TableLevel ];
    	tablecloth_render.gameObject.SetActive( Upgrades.Instance.IsTableclothesEnabled );
    }
}
