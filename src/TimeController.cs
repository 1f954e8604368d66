/*
 * Runs the day clock. Process adds frame time to a timer until it reaches the round length, then
 * sets IsDayOver and stops advancing. A round lasts 120 s plus 15 s per multiplier and is split
 * into 12 clock hours. UpdateArrows turns the minute and hour hands from the timer. Init must run
 * before Process so that time_for_hour is set.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
	public static TimeController Instance;

	private const float standart_round_time = 120;
	private const float standart_round_time_adder = 15;
	private const float round_hours = 12;

	private float round_time = standart_round_time;
	private float timer;
	private float time_for_hour;

	private bool is_over;
	public bool IsDayOver 
	{
		get { return is_over; }
	}

	public Transform minutes_arrow;
	public Transform hours_arrow;

	// Use this for initialization
	void Awake()
	{
		Instance = this;
	}

	public void Init( int multyplier = 0 )
	{
		timer = 0;
		round_time = standart_round_time + standart_round_time_adder * multyplier;

		time_for_hour = round_time / round_hours;

		is_over = false;

		UpdateArrows();
	}

	public void Release()
	{

	}

	public void Pause( bool _pause )
	{

	}

	private void UpdateArrows()
	{
		// Worked example: for a 120 s round each hour is 10 s. At timer 25 the hour is 2.5 and
		// _time is 5, so the minute hand sits at -180° and the hour hand at -75+90 = 15°.
		var hour = timer  / time_for_hour;
		var _time = timer - (int)hour * time_for_hour;

		minutes_arrow.localRotation = Quaternion.Euler( new Vector3( 0, 0, - _time / time_for_hour * 360 ) );
		hours_arrow.localRotation = Quaternion.Euler( new Vector3( 0, 0, - hour * 360 / round_hours + 90 ) );
	}
	
	public void Process()
	{
		if( !IsDayOver )
		{
			timer += Time.deltaTime;
			if( timer >= round_time )
			{
				timer = round_time;
				is_over = true;
			}
			
            UpdateArrows();
		}
	}

	/// <summary>
	/// The timer is kept, so lengthening the round mid-day moves both hands back in proportion. The
	/// default multiplier of 1 gives a 135 s round.
	/// </summary>
	public void IncreaseRoundTime( int multyplier = 1 )
	{
		round_time = standart_round_time + standart_round_time_adder * multyplier;
		time_for_hour = round_time / round_hours;

		UpdateArrows();
	}
}
