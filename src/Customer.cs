/*
 * Drives one restaurant guest through a timed state machine. The guest walks in from the left,
 * queues, walks to a table when StateMoving is called, chooses food, calls the waiter, waits for
 * the order, eats and walks out. Its owner calls Process every frame, which advances the local
 * timer and runs the handler for the current state. Walks are tweens whose completion callbacks
 * start the next state. Patience drops in steps of 0.1 as the timer crosses four thresholds and
 * sets the tip when the guest leaves. Two guests can share a table as a pair: entering, moving to
 * a table and calling the waiter are forwarded to the partner.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One patience threshold. state_time is the moment it triggers, and state_active marks it as
/// already counted.
/// </summary>
[System.Serializable]
class CustomerWaitingState
{
    public bool state_active;
    public float state_time;
}

public class Customer : InputBase
{

    #region Variables

    [Header("Sounds")]
    public AudioSource source;
    public AudioClip moving_sound;
    public AudioClip menu_sound;
    public AudioClip waiting_order_sound;
    public AudioClip[] calling_waiter_sound;
    public AudioClip click_sound;
    /// <summary>
    /// Init replaces this with 15 plus 5 per entertainment level, so level 2 gives 25 seconds.
    /// </summary>
    private float max_waiting_time = 35;
    private int waiting_states_count = 4;
    /// <summary>
    /// Seconds spent choosing before the waiter is called; eating_time below is the seconds spent
    /// eating before the guest finishes.
    /// </summary>
    private const float order_time = 5;
    private const float eating_time = 10;
    private float timer;  // Local timer
    /// <summary>
    /// Runs from 1 down toward 0 in steps of 0.1 and is passed to CalculateTips when the customer
    /// leaves after eating.
    /// </summary>
    private float patients; // Customer mood
    private CustomerState state;

    public GameObject cloud;
    public SpriteRenderer ordered_dish;

    public SkeletonAnimation body_animation;
    public SpriteRenderer shadow;

    /// <summary>
    /// Set once the customer walks to a table. StateGoingAway uses null here to tell a queued
    /// customer from a seated one.
    /// </summary>
    private Table table;
    private GameObject chair;
    /// <summary>
    /// The partner at the same table. Transitions called with is_pair false are forwarded to the
    /// partner with is_pair true, so the partner does not forward them back.
    /// </summary>
    private Customer pair;
    private bool has_pair;
    /// <summary>
    /// The chair side at the table, which is also where the served dish is placed.
    /// </summary>
    private bool left_side;
    bool reset_time;
    /// <summary>
    /// target_dish is what the customer ordered; dish is the dish actually served and stays null
    /// until then.
    /// </summary>
    private DishSprite target_dish;
    private Dish dish;

    private CustomerWaitingState[] waiting_states;
    #endregion



    #region Variables Getter/Setter methods
    public CustomerState State
    {
        get
        {
            return state;
        }
    }

    public bool HasPair
    {
        get
        {
            return has_pair;
        }
    }

    public Customer GetPair
    {
        get
        {
            return pair;
        }
    }


    #endregion


    // Initialize Customer data
    public void Init(float x, float y, float z = 0, Customer _pair = null)
    {
        // Random.Range with ints excludes the upper bound, so the skin name is "2" to "9".
        body_animation.initialSkinName = Random.Range(2, 10).ToString();
        body_animation.Reset();

        if (_pair != null)
        {
            pair = _pair;
            has_pair = true;
        }
        else
        {
            has_pair = false;
        }

        reset_time = false;

        // Init always places the customer off screen at x = -10; the x parameter is only the point
        // it walks to.
        transform.position = new Vector3(-10, y, z);
        timer = 0;
        max_waiting_time = 15 + Upgrades.Instance.EntertainmentLevel * 5;
        patients = 1;
        target_dish = new DishSprite();
        dish = null;


        waiting_states = new CustomerWaitingState[waiting_states_count];
        // The wait is split into four equal thresholds. With a 25 s wait they fall at 6.25, 12.5,
        // 18.75 and 25 s.
        float time_delta = max_waiting_time / waiting_states_count;
        for(int i = 0; i < waiting_states_count; i++)
        {
            CustomerWaitingState waiting_state = new CustomerWaitingState();
            waiting_state.state_time = time_delta * (i + 1);
            waiting_state.state_active = false;
            waiting_states[i] = waiting_state;
        }
        
        cloud.SetActive(false);
        StateCommingIn(x);
    }

    public void Release()
    {
        AudioController.StopStream(source);
        Destroy(gameObject);
    }

    public void Pause(bool _pause)
    {
        // A Spine time scale of 0 freezes the animation. Transform tweens are paused only in the
        // walking states.
        body_animation.state.TimeScale = _pause ? 0 : 1;
        switch (state)
        {
            case CustomerState.COMMING_IN:
            case CustomerState.MOVING:
            case CustomerState.GOING_AWAY:
                if (_pause) transform.DOPause();
                else transform.DOPlay();
                break;
        }
    }

    private void ResetWaitingStates()
    {
        // Clearing the flags lets each threshold lower patience again.
        for(int i = 0; i < waiting_states_count; i++)
        {
            waiting_states[i].state_active = false;
        }
    }

    private void CheckWaitingState()
    {
        for (int i = 0; i < waiting_states_count; i++)
        {
            CustomerWaitingState waiting_state = waiting_states[i];
            // Flags are not cleared when the timer restarts in a later state, so each threshold
            // lowers patience at most once per visit unless ResetWaitingStates runs. Through this
            // path patience ends no lower than 0.6. For example, at 13 s with thresholds at 6.25
            // and 12.5 already passed, patients is 0.8.
            if (timer >= waiting_state.state_time && !waiting_state.state_active)
            {
                waiting_state.state_active = true;
                patients = Mathf.Clamp(patients - 0.1f, 0, 1);
            }
        }
    }

    private void SetAnimationState(string state)
    {
        // SetAnimation is skipped when the animation state's string form already equals the
        // requested name. The waiting handlers call this every frame.
        if (body_animation.state.ToString() != state)
        {
            body_animation.state.SetAnimation(0, state, true);
        }
    }
    
    private void SetAnimationByTime(string state1, string state2, string state3)
    {
        
        // The thresholds sit at 40% and 80% of the wait. With a 25 s wait, state1 plays under 10
        // s, state2 from 10 s and state3 from 20 s.
        if (timer >= max_waiting_time * 0.8)
        {
            SetAnimationState(state3);
        }
        else if (timer >= max_waiting_time * 0.4)
        {
            SetAnimationState(state2);
        }
        else
        {
            SetAnimationState(state1);
        }
        
    }

    #region State methods
    public void SetState(CustomerState _state)
    {
        state = _state;
    }

    public void StateCommingIn(float x, bool is_pair = false)
    {
        if (!is_pair && has_pair)
        {
            pair.StateCommingIn(x, true);   // Ask colleague to go to Playground
        }

        // Any tween still running on the transform is dropped before the new walk starts.
        transform.DOKill();

        
        AudioController.PlayStream(source, moving_sound, true);
        // Move customer to Playground for one unit
        MovementController.CustomerMovement(transform, new Vector3(x, transform.position.y, transform.position.z)).OnComplete(() =>
        {
            StateWaitingTable();
            // Tutorial hint 0 appears once the customer reaches the queue.
            if (PlaygroundController.Instance.IsHintActive && PlaygroundController.Instance.HintNumber == 0)
            {
                PlaygroundController.Instance.ShowHint();
            }
        });
        // The animation is picked by the timer. Right after Init the timer is 0, so this plays
        // plain walk.
        SetAnimationByTime("walk", "walk2neutral", "walk3sobad");
            
        // The state changes now; the completion callback switches to WAITING_TABLE later.
        SetState(CustomerState.COMMING_IN);
    }

    public void StateMoving(Table _table = null, bool is_pair = false)
    {
        if (!is_pair && has_pair)
        {
            pair.StateMoving(_table, true);   // Ask colleague to go to Playground
        }

        // Set walk animation
        body_animation.state.SetAnimation(0, "walk", true);
        // A second call while already MOVING sends the customer back to the queue at x = -5. From
        // WAITING_TABLE it walks to the given table, which must be non-null in that case. In any
        // other state the customer only gets the walk animation and the MOVING state.
        switch (state)
        {
            // If player does not select customer, move it back
            case CustomerState.MOVING:
                MovementController.CustomerMovement(transform, new Vector3(-5, transform.position.y, transform.position.z)).OnComplete(() =>
                {
                    StateWaitingTable();
                });
                break;
              
            // Move Customer to the table
            case CustomerState.WAITING_TABLE:
                AudioController.StopStream(source);
                AudioController.PlayStream(source, moving_sound, true);

                // Select side of table at random
                left_side = Random.Range(0.0f, 1.0f) > 0.5f;
                chair = _table.GetChair(left_side);

                Vector3[] path = PathToChair(chair, _table.GetChairPosition(left_side));
                // When has_pair is set, the random side is replaced by is_pair. A leader (false)
                // and its forwarded partner (true) therefore take different chairs.
                if (has_pair)
                {
                    left_side = is_pair;
                    chair = _table.GetChair(left_side);
                    path = PathToChair(_table.GetChair(left_side), _table.GetChairPosition(left_side));
                }

                table = _table;
                // The customer is added to the table only on arrival, and then starts choosing.
                MovementController.CustomerMovementPath(transform, path).OnComplete(() =>
                {
                    table = _table;
                    table.AddCustomer(this);
                    StateChoosing();
                });
                break;

        }

        // The state is set after the switch, because the switch needs the previous state to pick
        // its branch.
        SetState(CustomerState.MOVING);
    }

    public void StateWaitingTable()
    {
        AudioController.StopStream(source);
        // Nothing sets reset_time, so the wait timer keeps running across queue moves.
        if (reset_time)
        {
            timer = 0;
            reset_time = false;
        }
        SetAnimationByTime("standIdle1smile", "standIdle2neutral", "standIdle3sobad");
        
        SetState(CustomerState.WAITING_TABLE);
    }

    public void StateChoosing()
    {
        AudioController.StopStream(source);
        // The timer restarts so that order_time is measured from sitting down.
        timer = 0;
        SetState(CustomerState.CHOOSING);
        // Play sit down animation
        body_animation.state.SetAnimation(0, "seatDown", false);
        // These animations queue after seatDown with delays and end in a looping choose animation.
        body_animation.state.AddAnimation(0, "seatStartChooseFood", false, 0.5f);
        body_animation.state.AddAnimation(0, "seatChooseFood", true, 1);

        AudioController.PlayStream(source, menu_sound, false);

        if (PlaygroundController.Instance.IsHintActive && PlaygroundController.Instance.HintNumber == 2)
        {
            PlaygroundController.Instance.ShowHint();
        }
    }

    public void StateWaitingWaiter(bool is_pair = false)
    {
        AudioController.StopStream(source);
        if (has_pair && !is_pair)
        {
            pair.StateWaitingWaiter(true);   // Ask colleague to go to Playground
        }
        // Restarting the timer gives the wait for the waiter a full max_waiting_time.
        timer = 0;
        SetState(CustomerState.WAITING_WAITER);
        // Play sitting animation
        body_animation.state.SetAnimation(0, "seatEndChooseFood", false);
        body_animation.state.AddAnimation(0, "seatStartOrder", false, 0.5f);
        body_animation.state.AddAnimation(0, "seatOrder1smile", true, 1f);

        // Any calling clip can be picked, so the array needs at least one entry.
        AudioController.PlayStream(source, calling_waiter_sound[Random.Range(0,calling_waiter_sound.Length)], false); 
        
        if (PlaygroundController.Instance.IsHintActive && PlaygroundController.Instance.HintNumber == 3)
        {
            PlaygroundController.Instance.ShowHint();
        }
    }

    public void StateWaitingOrder()
    {
        AudioController.StopStream(source);
        // A one-shot sound plays at the origin rather than on the customer's own stream.
        AudioController.PlaySound(waiting_order_sound, Vector3.zero);
        timer = 0;
        SetState(CustomerState.WAITING_ORDER);
       

        // A random dish is registered as an order and shown in the cloud until it is served.
        target_dish = PlaygroundController.Instance.GetRandomFood();
        PlaygroundController.Instance.AddOrder(target_dish);

        cloud.SetActive(true);
        ordered_dish.sprite = target_dish.sprite;
        // Play sitting and talking animation
        body_animation.state.SetAnimation(0, "seatEndOrder", false);
        body_animation.state.AddAnimation(0, "seatIdle1smile", true, 0.5f);
    }

    public void StateEating()
    {
        AudioController.StopStream(source);
        // eating_time is measured from this reset.
        timer = 0;
        SetState(CustomerState.EATING);
        cloud.SetActive(false);
        // Play eating animation
        body_animation.state.SetAnimation(0, "eating", true);
    }

    public void StateWaitingPair()
    {
        // Process has no case for WAITING_PAIR, so this customer stays seated until its partner's
        // handler calls StateGoingAway on it.
        AudioController.StopStream(source);
        timer = 0;
        SetState(CustomerState.WAITING_PAIR);
        // Play sitting animation
        body_animation.state.SetAnimation(0, "seatIdle1smile", true);
    }

    public void StateGoingAway()
    {
        AudioController.StopStream(source);
        SetState(CustomerState.GOING_AWAY);
        cloud.SetActive(false);
        timer = 0;

        // A set table means the customer was seated; null means it is leaving from the queue.
        if (table != null)
        {
            // The customer pays only if the served dish was eaten: the price plus tips based on
            // the remaining patience. The table then goes to cleaning.
            if (dish != null && dish.IsEaten)
            {
                // Add money to cash
                int _money = dish.Price;
                _money += PlaygroundController.Instance.CalculateTips(_money, patients);
                table.AddMoney(_money);
                body_animation.state.SetAnimation(0, "standUp", false);
                body_animation.state.AddAnimation(0, "walk", true, 0.3f);

                table.StateCleaning();
            }
            else 
            {
                if (has_pair)
                {
                    // A table that a paid partner has already put into cleaning is left as it is.
                    if (table.State != TableState.CLEANING)
                    {
                        table.StateFree(); 
                    }
                }    
                else
                {
                    table.StateFree();
                }
                body_animation.state.SetAnimation(0, "standUp2sobad", false);
                body_animation.state.AddAnimation(0, "walk3sobad", true, 0.3f);
            }
            // Once the shadow fade ends, a positive x scale turns the customer to face the exit on
            // the right.
            shadow.DOFade(1, 0.3f).OnComplete(() =>
            {
                AudioController.PlayStream(source, moving_sound, true);
                // Inverse sprited
                Vector3 scale = transform.localScale;
                scale.x = Mathf.Abs(scale.x);
                transform.localScale = scale;
            });

            // The exit is off screen on the right, at x = 10.
            Vector3[] path = PathAway(chair, new Vector3(10, -1, 0));

            // The customer is removed and destroyed only after the walk has finished.
            MovementController.CustomerMovementPath(transform, path).OnComplete(() =>
            {
                // Remove from list of customers
                PlaygroundController.Instance.RemoveCustomer(this);
                // Destroy gameObject
                Release();
            });
            if (PlaygroundController.Instance.IsHintActive && PlaygroundController.Instance.HintNumber == 5)
            {
                PlaygroundController.Instance.ShowHint();
            }
        }
        else
        {
            // A selected queued customer is deselected before leaving.
            if(PlaygroundController.Instance.GetSelectedCastomer() == this)
            {
                PlaygroundController.Instance.ResetSelectedCustomer();
            }
            // Play walking animation
            body_animation.state.SetAnimation(0, "walk3sobad", true);
            PlaygroundController.Instance.WaitingCustomersPositions(true);
            // Inverse sprite
            Vector3 localScale = transform.localScale;
            // A negative x scale turns the customer to face left, the way it walks out.
            localScale.x = -Mathf.Abs(localScale.x);
            transform.localScale = localScale;

            MovementController.CustomerMovement(transform, new Vector3(-10, transform.position.y, transform.position.z)).OnComplete(() =>
            {
                // Remove from list of customers
                PlaygroundController.Instance.RemoveCustomer(this);
                // Destroy gameObject
                Release();
            });
        }
    }

    private void ReleaseDish()
    {
        // Runs once eating_time is up. Both table and dish are set here, because EATING is only
        // entered after a dish has been served.
        table.AddDish(dish);

        // Setup sprites at dish object
        dish.EatDish();
    }
        
    private void OnWaitingTable()
    {
        CheckWaitingState();
        SetAnimationByTime("standIdle1smile", "standIdle2neutral", "standIdle3sobad");
        

        // The timer started in Init, and COMMING_IN does not reset it, so time spent walking in
        // counts toward this limit.
        if (timer >= max_waiting_time)
        {
            StateGoingAway();
        }
    }

    private void OnChoosing()
    {
        // In a pair, whichever partner reaches 5 s first moves both of them to calling the waiter.
        if (timer >= order_time)
        {
            StateWaitingWaiter();
        }
    }

    private void OnWaitingWeiter()
    {
        CheckWaitingState();

        SetAnimationByTime("seatOrder1smile", "seatOrder2neutral", "seatOrder3sobad");
        
        if (timer >= max_waiting_time)
        {
            StateGoingAway();
        }
    }

    private void OnWaitingOrder()
    {
        
        CheckWaitingState();

        SetAnimationByTime("seatIdle1smile", "seatIdle2neutral", "seatIdle3sobad");

        

        if (timer >= max_waiting_time)
        {
            if (has_pair)
            {
                // If the partner is still eating, this customer waits for it instead of leaving.
                // If both are still waiting, both leave. For any other partner state nothing
                // happens, and the check repeats next frame.
                switch (pair.State)
                {
                    case CustomerState.EATING:
                        StateWaitingPair();
                        break;
                    case CustomerState.WAITING_ORDER:
                    case CustomerState.WAITING_PAIR:
                        StateGoingAway();
                        pair.StateGoingAway();
                        break;
                }
            }
            else
            {
                
                StateGoingAway();
            }
        }
    }
        
    private void OnEating()
    {
        if (timer >= eating_time)
        {
            ReleaseDish();
            if (has_pair)
            {
                // The first of a pair to finish waits; the second to finish sends both away
                // together. A partner already leaving lets this one leave alone.
                switch (pair.State)
                {
                    case CustomerState.WAITING_WAITER:
                    case CustomerState.WAITING_ORDER:
                    case CustomerState.EATING:
                        StateWaitingPair();
                        break;
                    case CustomerState.WAITING_PAIR:
                        StateGoingAway();
                        pair.StateGoingAway();
                        break;
                    case CustomerState.GOING_AWAY:
                        StateGoingAway();
                        break;
                }
            }
            else
            {
                StateGoingAway();
            }
        }
    }

    /// <summary>
    /// Leaving is driven by the movement tween's callback, so there is nothing to do per frame.
    /// </summary>
    private void OnGoingAway()
    {
    }

    #endregion

    public bool AlmostEndEating()
    {
        if (state== CustomerState.EATING)
        {
            // Returns true only in the last 2.5 s of eating, that is, after 7.5 s.
            return timer > (eating_time - 2.5f);
        }
        return false;
    }

    // Update Customer
    public void Process()
    {
        // update local timer
        timer += Time.deltaTime;

        // COMMING_IN and MOVING are driven by tweens. WAITING_PAIR has no case and is left to the
        // partner.
        switch (state)
        {
            case CustomerState.COMMING_IN:
            case CustomerState.MOVING:
                break;

            case CustomerState.WAITING_TABLE:
                OnWaitingTable();
                break;

            case CustomerState.CHOOSING:
                OnChoosing();
                break;

            case CustomerState.WAITING_WAITER:
                OnWaitingWeiter();
                break;

            case CustomerState.WAITING_ORDER:
                OnWaitingOrder();
                break;

            case CustomerState.EATING:
                OnEating();
                break;

            case CustomerState.GOING_AWAY:
                OnGoingAway();
                break;
        }

        
    }

    // Interactive Methods
    public void OnWaiterAction()
    {
        switch (state)
        {
            case CustomerState.WAITING_WAITER:
                StateWaitingOrder();
                break;

            case CustomerState.WAITING_ORDER:
                // The waiter hands over a dish matching the ordered sprite. A null result leaves
                // the customer waiting.
                dish = Waiter.Instance.GiveDish(target_dish.sprite);
                if (dish != null)
                {
                    // The dish is placed on the customer's own chair side.
                    dish.PutOnTable(table, left_side);
                    StateEating();
                }
                break;
        }
    }

    #region Input Listeners
    public override bool OnTouchDown(Vector2 point)
    {
        // Returning false ignores the touch. Only queued customers react, and returning true marks
        // the touch as handled.
        if (PlaygroundController.Instance.IsPaused) return false;
        
        if(state != CustomerState.WAITING_TABLE)
        {
            return false;
        }

        AudioController.PlaySound(click_sound, Vector3.zero);

        // Tapping the selected customer again deselects it; tapping any other customer selects it
        // instead.
        if (PlaygroundController.Instance.HasSelectedCustomer() && PlaygroundController.Instance.GetSelectedCastomer() == this)
        {
           
            PlaygroundController.Instance.ResetSelectedCustomer();
        }
        else PlaygroundController.Instance.SelectCustomer(this);
        return true;
    }
    #endregion

    public Vector3[] PathToChair(GameObject _chair, Vector3 target_pos)
    {
        List<Vector3> _points = CustomerWays.Instance.GetPointWithObject(_chair);
        Vector3[] cur_path = new Vector3[0];
        float min_dist = Mathf.Infinity;

        for (int i = 0; i < _points.Count; i ++)
        {
            // Each candidate path runs from the first waypoint to a waypoint linked to the chair,
            // with its start replaced by the customer's position. Lengths use only x and y, and
            // the shortest path wins, with the first one kept on ties.
            Vector3[] points = CustomerWays.Instance.FindPath(CustomerWays.Instance.waypoints[0].point, _points[i]);
            points[0] = transform.position;
            float path_length = 0f;
            for (int j = 0; j < points.Length - 1; j++)
            {
                path_length += Vector2.Distance(points[j], points[j + 1]);
            }
            if (path_length < min_dist)
            {
                min_dist = path_length;
                cur_path = points;
            }
        }
        // Generate path
        
        int path_len = cur_path.Length;
        Vector3[] cur_path_new = new Vector3[path_len + 1];
        // This needs at least one candidate path. The result copies all but the last waypoint,
        // adds a point 0.5 left of the chair at that waypoint's height, then adds the chair
        // position. For example, [p, a, b] with target t becomes [p, a, (t.x - 0.5, b.y, b.z), t].
        for (int i = 0; i < path_len - 1; i++)
        {
            cur_path_new[i] = cur_path[i];
        }

        cur_path_new[path_len - 1] = new Vector3(target_pos.x - 0.5f, cur_path[path_len - 1].y, cur_path[path_len - 1].z);
        
        cur_path_new[path_len] = target_pos;

        return cur_path_new;
    }

    public Vector3[] PathAway(GameObject _chair, Vector3 target_pos)
    {
        List<Vector3> _points = CustomerWays.Instance.GetPointWithObject(_chair);
        Vector3[] cur_path = new Vector3[0];
        float min_dist = Mathf.Infinity;

        for (int i = 0; i < _points.Count; i++)
        {
            // Candidate paths run from each chair waypoint to the last waypoint. Before measuring,
            // only the start's x is moved to the customer's x.
            Vector3[] points = CustomerWays.Instance.FindPath(_points[i] , CustomerWays.Instance.waypoints[CustomerWays.Instance.waypoints.Count - 1].point);
            Vector3 new_position = points[0];
            new_position.x = transform.position.x;
            points[0] = new_position;
            float path_length = 0f;
            for (int j = 0; j < points.Length - 1; j++)
            {
                path_length += Vector2.Distance(points[j], points[j + 1]);
           }
            if (path_length < min_dist)
            {
                min_dist = path_length;
                cur_path = points;
            }
        }
        // Generate path

        int path_len = cur_path.Length;
        // The result is the current position, then the chosen waypoints, then target_pos, so [a',
        // b, c] becomes [pos, a', b, c, target].
        Vector3[] cur_path_new = new Vector3[path_len+2];
        cur_path_new[0] = transform.position;
        for (int i = 0; i < path_len; i++)
        {
            cur_path_new[i+1] = cur_path[i];
        }
        cur_path_new[path_len+1] = target_pos;

        return cur_path_new;
    }


}
