/*
 * Runs one day of the cafe game. Init rebuilds the scene from upgrade and level data, and Process
 * then drives the clock, the waiter, the customers and the cooking queue on each call while the
 * day is ready, unpaused and not over. Orders wait in order_dishes with a cook timer; when a timer
 * runs out a Dish is created and put on the first free bar place. Customers spawn on a timer,
 * gated by free tables against waiting guests. After closing time the cafe shuts, and GameOver
 * runs once no guests remain and the tables are free. The go_to_catalog flag makes Init and
 * Release skip the reset and teardown, so the running day survives a visit to the catalog.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using SyteRoLibrary;

public partial class PlaygroundController : BaseController
{
	/// <summary>
	/// Set in Awake; CreateDish and other callers reach the controller through it.
	/// </summary>
	public static PlaygroundController Instance;

	/// <summary>
	/// Bounds for the random spawn interval. When no table is available, the interval is replaced
	/// by extra_customer_spawn_time. SetupLevel overwrites all three from the level parameters.
	/// </summary>
	private float min_customer_spawn_time = 5f;
	private float max_customer_spawn_time = 5f;
	private float extra_customer_spawn_time = 20f;

	/// <summary>
	/// Base vertical offset passed to Customer.Init; the two members of a couple sit 0.5 above and
	/// below it.
	/// </summary>
	private float customer_dy = -1f;

	/// <summary>
	/// current_time accumulates frame time, and a spawn is considered once it reaches
	/// customer_spawn_time.
	/// </summary>
	private float customer_spawn_time;
	private float current_time;

	/// <summary>
	/// Spine animation names; GetRandomCoockingState appends a digit from 1 to 6 to the cooking
	/// name, or nothing.
	/// </summary>
	private string chef_coocking_state = "cooking";
	private string chef_idle_state = "cookingIdel";


	public bool IsPaused { get { return pause; } }
	public bool IsGameOver { get { return game_over; } }
	public bool GoToCatalog
	{
		get { return go_to_catalog; }
		set { go_to_catalog = value; }
	}
	public bool IsGameReady
	{
		get { return game_ready; }
	}

	public bool IsHintActive { get { return is_hint_active; } }
	public int HintNumber { get { return hint_number; } }

	/// <summary>
	/// Holds both members of a couple as separate entries.
	/// </summary>
	private List<Customer> customers;
	private Customer selected_customer;
	private List<OrderDish> order_dishes;
	private List<Dish> dishes;

	private bool game_ready;
	private bool pause;
	/// <summary>
	/// Blocks further Pause calls until the current fade has finished.
	/// </summary>
	private bool pause_animating;
	private bool game_over;
	private bool go_to_catalog;
	private bool collect_all_money_enabled;
	
	/// <summary>
	/// is_hint_enable means the hint panel is shown, is_hint_animating means its fade is running,
	/// is_hint_active means hints remain, and hint_number is the index of the next hint text.
	/// </summary>
	private bool is_hint_animating;
	private bool is_hint_enable;
	private bool is_hint_active;
	private int hint_number;
	/// <summary>
	/// Once ShowHint raises hint_number to 6, is_hint_active turns false and no more hints appear.
	/// </summary>
	private const int hints_count = 6;

	/// <summary>
	/// Persisted in PlayerPrefs between days and passed to TimeController.Init.
	/// </summary>
	private int failed_times_for_round;
	private bool is_closed;
	#region public vars
	[Header("Game Objects")]
	public Table[] tables;
	public DishSprite[] food;
	public BarPlace[] bar_places;
	public ButtonController catalog_btn;
	public GameObject catalog_btn_shine;
	[Header("Groups")]
	public Transform customers_group;
	public Transform dishes_group;
	public TextMesh money_text;
	public TextMesh target_money_text;
	public CanvasGroup start_group;
	public CanvasGroup winner_group;
	public CanvasGroup pause_group;
	public GameObject next_day_btn;
	public GameObject restart_btn;
	public Transform closed_table;
	[Header("Texts")]
	public Text start_day_text;
	public Text start_money_text;
	public Text result_day_text;
	public Text needed_text_sum;
	public Text earned_text_sum;
	public Text bank_text_sum;
	public Text total_text_sum;
	public Text collect_all_money_text;
	[Header("Animations")]
	public DOTweenAnimation collect_all_money_anim;
	public SkeletonAnimation chef_animation;
	public ParticleSystem coocking_smoke;
	public GameObject arrow_group;
	[Header("Hint")]
	public CanvasGroup hint_group;
	public Text hint_text;
	[Header("Decorations")]
	public GameObject plants;
	public SpriteRenderer[] lamps;
	public GameObject picture;
	public GameObject curtains;
	public GameObject carpet;
	public Sprite simple_lamp_sprite;
	public Sprite new_lamp_sprite;
	public Sprite[] flowers;
	public GameObject entertainment;
	public GameObject[] entertainments;
	public SkeletonAnimation tv_animation;
	public SkeletonAnimation parrot_animation;
	public ParticleSystem radio_particles;
	public ParticleSystem parrot_particles;	
	[Header("Prefabs")]
	public GameObject customer_prefab;	
	public GameObject dish_prefab;
	[Header("Sounds")]
	public AudioClip new_dish_sound;
	public AudioClip hint_sound;
	public AudioClip music;
	public AudioSource source;
	#endregion

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Copies the current level's spawn bounds and target sum. The day is shown 1-based, so
	/// CurrentLevel 0 reads as day 1.
	/// </summary>
	private void SetupLevel()
	{
		Level level_for_setup = LevelsController.Instance.GetCurrentLevelParams();
		min_customer_spawn_time = level_for_setup.min_customer_spawn_time;
		max_customer_spawn_time = level_for_setup.max_customer_spawn_time;
		extra_customer_spawn_time = level_for_setup.extra_cutomer_spawn_time;

		MoneyController.Instance.LevelMoney = level_for_setup.target_sum;
		target_money_text.text = MoneyController.Instance.LevelMoney.ToString();

		start_day_text.text = LocalizationManager.Instance.GetString("day") + " " + (LevelsController.Instance.CurrentLevel + 1);
		start_money_text.text = LocalizationManager.Instance.GetString("task") + " $" + MoneyController.Instance.LevelMoney.ToString();
	}

	public override void Init()
	{
		// Coming back from the catalog keeps the running day and refreshes only the bank total.
		if (go_to_catalog)
		{
			go_to_catalog = false;

			SetTextSum(bank_text_sum, MoneyController.Instance.BankMoney);

			return;
		}

		game_ready = false;
		start_group.alpha = 1f;
		start_group.gameObject.SetActive(true);
		// The start banner stays fully visible for 3 s, then fades over 0.5 s. game_ready is set
		// only when the fade completes, so Process idles for about 3.5 s.
		start_group.DOFade(0f, 0.5f).SetDelay(3f).OnComplete(() => 
		{
			game_ready = true;
			start_group.gameObject.SetActive(false);
		});

		MoneyController.Instance.ResetDayMoney();
		Upgrades.Instance.Init();
		SetupTables();
		SetupDecorations();
		pause = false;
		pause_animating = false;
		game_over = false;
		go_to_catalog = false;
		winner_group.gameObject.SetActive(false);
		winner_group.alpha = 0f;
		pause_group.gameObject.SetActive(false);
		pause_group.alpha = 0f;
		arrow_group.SetActive(false);

		hint_group.alpha = 0f;
		is_hint_animating = false;
		is_hint_enable = false;
		// Hints run only on the first level.
		is_hint_active = LevelsController.Instance.CurrentLevel == 0;
		hint_number = 0;

		// Makes the collect-all text transparent before its animation is paused.
		Color color = collect_all_money_text.color;
		color.a = 0f;
		collect_all_money_text.color = color;
		EnableCollectAllMoney(false);

		CustomerWays.Instance.Init();
		Ways.Instance.Init();
		Waiter.Instance.Init();
		for (int i = 0; i < tables.Length; i++)
		{
			tables[i].Init();
			tables[i].SetFlowers(flowers[Random.Range(0, flowers.Length)]);
		}
		// SetupLevel must run before ResetCustomerSpawnTime so the interval uses this level's
		// bounds. With start set, the first guest arrives within 0 to 1.5 s of play.
		SetupLevel();
		ResetCustomerSpawnTime(true);
		customers = new List<Customer>();
		order_dishes = new List<OrderDish>();
		dishes = new List<Dish>();
		selected_customer = null;

		UpdateMoney();
		failed_times_for_round = PlayerPrefs.GetInt("FAILED_TIMES_FOR_ROUND", 0);
		TimeController.Instance.Init(failed_times_for_round);

		AudioController.PlayMusic(source, music, true);

		closed_table.gameObject.SetActive(false);
		is_closed = false;

		ManagerGoogle.Instance.ShowFullscreenBanner();
	}

	/// <summary>
	/// Each entertainment object i is shown only when i equals EntertainmentLevel minus 1, so level
	/// 0 shows none. The chef's skin is named by the number of ChefsLevel, and Reset applies it.
	/// </summary>
	public void SetupDecorations()
	{
		plants.SetActive(Upgrades.Instance.IsPlantsEnabled);
		for (int i = 0; i < lamps.Length; i++)
		{
			lamps[i].sprite = Upgrades.Instance.IsNewLampsEnabled ? new_lamp_sprite : simple_lamp_sprite;
		}
		picture.SetActive(Upgrades.Instance.IsPictureEnabled);
		curtains.SetActive(Upgrades.Instance.IsCurtainsEnabled);
		carpet.SetActive(Upgrades.Instance.IsCarpetEnabled);
		entertainment.SetActive(Upgrades.Instance.IsEntertainmentEnabled);
		for (int i = 0; i < entertainments.Length; i++)
		{
			entertainments[i].SetActive(i == Upgrades.Instance.EntertainmentLevel - 1);
		}

		if (Upgrades.Instance.IsChefEnabled)
		{
			chef_animation.gameObject.SetActive(true);
			chef_animation.initialSkinName = Upgrades.Instance.ChefsLevel.ToString();
			chef_animation.Reset();
		}
		else
		{
			chef_animation.gameObject.SetActive(false);
		}
		// Smoke stays off until the first order starts the cooking animation.
		coocking_smoke.enableEmission = false;
	}

	public void SetupTables()
	{
		for (int i = 0; i < tables.Length; i++)
		{
			tables[i].SetupSprites();
		}
	}

	/// <summary>
	/// Process reads collect_all_money_enabled so it does not re-enable the prompt every frame.
	/// </summary>
	public void EnableCollectAllMoney(bool enable)
	{
		collect_all_money_enabled = enable;
		
		if (collect_all_money_enabled)
		{
			collect_all_money_anim.DOPlay();
		}
		else
		{
			collect_all_money_anim.DOPause();
		}
	}

	/// <summary>
	/// Ignored while a fade runs. When pausing, objects stop at once and the overlay then fades in.
	/// When resuming, the overlay fades out first and objects resume only when it ends. pause
	/// itself changes immediately, so Process resumes at once.
	/// </summary>
	public void Pause(bool _pause)
	{
		if (pause_animating)
			return;

		pause = _pause;

		float delay = 0.5f;
		pause_animating = true;

		if (pause)
		{
			EnablePause();
			pause_group.gameObject.SetActive(true);
			pause_group.DOFade(1f, delay).OnComplete(() => pause_animating = false);
		}
		else
		{
			pause_group.DOFade(0f, delay).OnComplete(() => 
			{
				EnablePause();
				pause_animating = false;
				pause_group.gameObject.SetActive(false);
			});
		}
	}

	/// <summary>
	/// Pushes the current pause value to the customers, waiter, clock, chef and audio. Only the
	/// entertainment matching EntertainmentLevel 1, 2 or 3 is touched.
	/// </summary>
	private void EnablePause()
	{
		for (int i = 0; i < customers.Count; i++)
		{
			customers[i].Pause(pause);
		}
		Waiter.Instance.Pause(pause);
		TimeController.Instance.Pause(pause);

		chef_animation.state.TimeScale = pause ? 0 : 1;

		if (pause)
		{
			if (Upgrades.Instance.EntertainmentLevel == 1)
			{
				radio_particles.Pause();
			}
			else if (Upgrades.Instance.EntertainmentLevel == 2)
			{
				tv_animation.state.TimeScale = 0;
			}
			else if (Upgrades.Instance.EntertainmentLevel == 3)
			{
				parrot_particles.Pause();
				parrot_animation.state.TimeScale = 0;
			}

			coocking_smoke.Pause();

			hint_group.DOPause();
		}
		else
		{
			if (Upgrades.Instance.EntertainmentLevel == 1)
			{
				radio_particles.Play();
			}
			else if (Upgrades.Instance.EntertainmentLevel == 2)
			{
				tv_animation.state.TimeScale = 1;
			}
			else if (Upgrades.Instance.EntertainmentLevel == 3)
			{
				parrot_particles.Play();
				parrot_animation.state.TimeScale = 1;
			}

			coocking_smoke.Play();

			hint_group.DOPlay();
		}

		AudioController.PauseStreams(pause);
	}

	/// <summary>
	/// For example, 120 becomes "$120".
	/// </summary>
	private void SetTextSum(Text text, int sum)
	{
		text.text = "$" + sum.ToString();
	}

	/// <summary>
	/// Success shows green text and the next-day button; failure shows red text and the restart
	/// button.
	/// </summary>
	private void SetupFinalScreen()
	{
		if (MoneyController.Instance.IsDaySuccessful())
		{
			result_day_text.text = LocalizationManager.Instance.GetString("succeded_day");
			result_day_text.color = Color.green;
			next_day_btn.SetActive(true);
			restart_btn.SetActive(false);
		}
		else
		{
			result_day_text.text = LocalizationManager.Instance.GetString("failed_day");
			result_day_text.color = Color.red;
			next_day_btn.SetActive(false);
			restart_btn.SetActive(true);
		}

		SetTextSum(needed_text_sum, MoneyController.Instance.LevelMoney);
		SetTextSum(earned_text_sum, MoneyController.Instance.DayMoney);
		SetTextSum(bank_text_sum, MoneyController.Instance.BankMoney);
		SetTextSum(total_text_sum, MoneyController.Instance.TotalMoney);
	}

	private void ShowFinishScreen()
	{
		winner_group.gameObject.SetActive(true);
		winner_group.DOFade(1f, 0.5f).OnComplete(() => {});
	}

	/// <summary>
	/// EndDay runs before SaveMoney and before the final screen reads the totals. The catalog
	/// button is enabled when the tutorial either needs enabling or is finished. Success advances
	/// the level and zeroes the failure count; failure increments it, and the count is saved either
	/// way.
	/// </summary>
	public void GameOver()
	{
		game_over = true;

		MoneyController.Instance.EndDay();
		MoneyController.Instance.SaveMoney();

		SetupFinalScreen();
		ShowFinishScreen();

		bool needEnable = CatalogTutorial.Instance.NeedEnableTutorial() || CatalogTutorial.Instance.IsTutorialFinished;
		catalog_btn.EnableButton(needEnable);
		catalog_btn_shine.SetActive(needEnable);

		if(CatalogTutorial.Instance.NeedEnableTutorial())
		{
			CatalogTutorial.Instance.EnableTutorial();
		}

		if (MoneyController.Instance.IsDaySuccessful())
		{
			LevelsController.Instance.IncreaseLevel();
			failed_times_for_round = 0;
			RateMeDialog.Instance.AskRate();
		}
		else
		{
			++failed_times_for_round;
		}

		if (MapController.Instance.IsIntro)
		{
			MapController.Instance.SkipIntro();
		}

		PlayerPrefs.SetInt("FAILED_TIMES_FOR_ROUND", failed_times_for_round);
	}

	/// <summary>
	/// Parents the new instance under customers_group.
	/// </summary>
	private Customer CreateCustomer()
	{
		GameObject customer_obj = Instantiate(customer_prefab);
		customer_obj.transform.parent = customers_group;
		Customer customer = customer_obj.GetComponent<Customer>();
		return customer;
	}

	/// <summary>
	/// The queue position is taken before the new guests are added, so they stand behind everyone
	/// already waiting. A couple appears with 25% chance, except on the first level. Its members
	/// are offset by ±0.5, given opposite signs of 1, and linked to each other.
	/// </summary>
	public void SpawnCustomer()
	{
		Customer customer_1 = CreateCustomer();
		float pos = WaitingCustomersPositions();
		if (Random.Range(0f, 1f) > 0.75f && LevelsController.Instance.CurrentLevel != 0)
		{
			Customer customer_2 = CreateCustomer();
			customer_1.Init(pos, customer_dy + 0.5f, 1f, customer_2);
			customer_2.Init(pos, customer_dy - 0.5f, -1f, customer_1);
			customers.Add(customer_1);
			customers.Add(customer_2);
		}
		else
		{
			customer_1.Init(pos, customer_dy);
			customers.Add(customer_1);
		}
	}

	/// <summary>
	/// Shows the text of the current hint, one for each step of the first service; after the last one the hints
	/// end.
	/// </summary>
	public void ShowHint()
	{
		// Reads keys "hint_0", "hint_1", and so on, by hint_number.
		hint_text.text = LocalizationManager.Instance.GetString("hint_" + hint_number);
		AudioController.PlaySound(hint_sound);

		is_hint_enable = true;
		is_hint_animating = true;
		// DOKill stops any fade still running so that two tweens never fight over the alpha.
		hint_group.DOKill();
		hint_group.DOFade(1f, 0.5f).OnComplete(() => is_hint_animating = false);

		hint_number++;
		is_hint_active = hint_number < hints_count;
	}

	public void HideHint()
	{
		is_hint_enable = false;
		is_hint_animating = true;
		hint_group.DOKill();
		hint_group.DOFade(0f, 0.5f).OnComplete(() => is_hint_animating = false);
	}

	public void RemoveCustomer(Customer _customer)
	{
		customers.Remove(_customer);	
	}

	/// <summary>
	/// Places the arrow 3.5 units above the selected customer; it needs a selected customer, and
	/// Process calls it every frame while one exists.
	/// </summary>
	public void UpdateArrowPosition()
	{
		arrow_group.transform.position = selected_customer.transform.position + Vector3.up * 3.5f;
	}

	public void SelectCustomer(Customer _customer)
	{
		selected_customer = _customer;
		UpdateArrowPosition();
		arrow_group.SetActive(true);

		// At hint step 1, selecting a customer advances the tutorial. A shown hint is hidden
		// (unless it is mid-fade), and the next hint appears after 0.5 s, which matches the fade
		// length.
		if (is_hint_active && hint_number == 1)
		{
			if (is_hint_enable)
			{
				if (!is_hint_animating)
				{
					HideHint();
				}

				DOVirtual.DelayedCall(0.5f, () => ShowHint());
			}
			else
			{
				ShowHint();
			}
		}
	}

	public bool HasSelectedCustomer()
	{
		return selected_customer != null;
	}

	public Customer GetSelectedCastomer()
	{
		return selected_customer;
	}

	public void ResetSelectedCustomer()
	{
		selected_customer = null;
		arrow_group.SetActive(false);
	}

	public bool IsCustomerInsideCafe()
	{
		return customers.Count > 0;
	}

	/// <summary>
	/// Inactive tables are ignored; every active table must be exactly FREE.
	/// </summary>
	public bool IsTablesCleared()
	{
		for (int i = 0; i < tables.Length; i++)
		{
			if (tables[i].isActiveAndEnabled && tables[i].State != TableState.FREE)
			{
				return false;
			}	
		}
		return true;
	}

	/// <summary>
	/// Slots run leftward: index 0 gives -6, 1 gives -7.2, and 2 gives -8.4.
	/// </summary>
	private float GetPosByIndex(int index)
	{
		float x = -6.0f;
		float offset = 1.2f;
		return x - index * offset;
	}

	/// <summary>
	/// Counts customers who are nearly done eating, counting each couple once by dropping the first
	/// member found. For example, a single A and a couple B/C, all nearly done, give [A,B,C] minus
	/// B, which is 2.
	/// </summary>
	private int EatingCustomersCount()
	{
		List<Customer> customers_list = new List<Customer>();
		List<Customer> eating_customers_list = new List<Customer>();

		for (int i = 0; i < customers.Count; i++)
		{
			Customer tmp = customers[i];
			if (tmp.State == CustomerState.EATING && tmp.AlmostEndEating())
			{
				customers_list.Add(tmp);
				if (tmp.HasPair && !eating_customers_list.Contains(tmp) && !eating_customers_list.Contains(tmp.GetPair))
				{
					eating_customers_list.Add(tmp);
				}
			}
		}
		for (int i = 0; i < eating_customers_list.Count; i++)
		{
			customers_list.Remove(eating_customers_list[i]);
		}

		return customers_list.Count;
	}

	/// <summary>
	/// Gathers guests in WAITING_TABLE or STARTING. For each couple, the first member found is
	/// dropped from the result, so a couple with both members waiting fills one queue slot.
	/// </summary>
	private List<Customer> WaitingTableCustomers()
	{
		List<Customer> waitinng_table_list = new List<Customer>();
		List<Customer> waitinng_table_couples_list = new List<Customer>();

		for (int i = 0; i < customers.Count; i++)
		{
			Customer tmp = customers[i];
			if (tmp.State == CustomerState.WAITING_TABLE || tmp.State == CustomerState.STARTING)
			{
				waitinng_table_list.Add(tmp);
				if (tmp.HasPair && !waitinng_table_couples_list.Contains(tmp) && !waitinng_table_couples_list.Contains(tmp.GetPair))
				{
					waitinng_table_couples_list.Add(tmp);
				}
			}
		}
		for (int i = 0; i < waitinng_table_couples_list.Count; i++)
		{
			waitinng_table_list.Remove(waitinng_table_couples_list[i]);
		}

		return waitinng_table_list;
	}

	/// <summary>
	/// With reposition set, each waiting guest walks to slot i. The method returns the slot just
	/// past the queue, where the next arrival stands.
	/// </summary>
	public float WaitingCustomersPositions(bool reposition = false)
	{
		List<Customer> waitinng_table_list = WaitingTableCustomers();
		if (reposition)
		{
			for (int i = 0; i < waitinng_table_list.Count; i++)
			{
				Customer tmp = waitinng_table_list[i];
				tmp.StateCommingIn(GetPosByIndex(i), false);
			}
		}

		return GetPosByIndex(waitinng_table_list.Count);
	}

	/// <summary>
	/// Counts active tables that are not BUSY, so states other than FREE also count here, unlike
	/// IsTablesCleared.
	/// </summary>
	public int FreeTablesCount()
	{
		int count = 0;
		for (int i = 0; i < tables.Length; i++)
		{
			if (tables[i].isActiveAndEnabled && tables[i].State != TableState.BUSY)
			{
				count++;
			}
		}

		return count;
	}

	public bool IsFreeTables()
	{
		return FreeTablesCount() > 0;
	}

	/// <summary>
	/// Only the first ChefsDishesCount entries of food can be ordered.
	/// </summary>
	public DishSprite GetRandomFood()
	{
		return food[Random.Range(0, Upgrades.Instance.ChefsDishesCount)];
	}

	/// <summary>
	/// The cook time comes from the chef upgrade. The animation starts only when the queue was
	/// empty; otherwise the chef keeps cooking.
	/// </summary>
	public void AddOrder(DishSprite _dish)
	{
		OrderDish order_dish = new OrderDish();
		order_dish.dish = _dish;
		order_dish.cook_time = Upgrades.Instance.GetChefCoockingTime();
		if (order_dishes.Count == 0)
		{
			SetRandomCoockingState();
		}
		order_dishes.Add(order_dish);
	}

	/// <summary>
	/// The int Random.Range excludes its upper bound, so idx is 0 to 6. 0 gives "cooking" and 3
	/// gives "cooking3".
	/// </summary>
	public string GetRandomCoockingState()
	{
		int idx = Random.Range(0, 7);
		return chef_coocking_state + (idx == 0 ? string.Empty : idx.ToString());
	}

	/// <summary>
	/// Plays one random clip and queues three more, none looping.
	/// </summary>
	public void SetRandomCoockingState()
	{
		chef_animation.state.SetAnimation(0, GetRandomCoockingState(), false);
		chef_animation.state.AddAnimation(0, GetRandomCoockingState(), false, 0f);
		chef_animation.state.AddAnimation(0, GetRandomCoockingState(), false, 0f);
		chef_animation.state.AddAnimation(0, GetRandomCoockingState(), false, 0f);
		coocking_smoke.enableEmission = true;
	}

	public void SetIdleChefState()
	{
		coocking_smoke.enableEmission = false;
		chef_animation.state.SetAnimation(0, chef_idle_state, true);
	}

	/// <summary>
	/// Called after a dish finishes: idles the chef when nothing is left, otherwise restarts the
	/// cooking clips.
	/// </summary>
	public void CheckOrderDishesCount()
	{
		if (order_dishes.Count == 0)
		{
			SetIdleChefState();
		}
		else
		{
			SetRandomCoockingState();
		}
	}

	/// <summary>
	/// Returns the first free place in array order, or false with null.
	/// </summary>
	private bool FreeBarPlace(out BarPlace place)
	{
		for (int i = 0; i < bar_places.Length; i++)
		{
			BarPlace tmp = bar_places[i];
			if (tmp.IsPlaceFree)
			{
				place = tmp;
				return true;
			}
		}
		place = null;
		return false;
	}

	/// <summary>
	/// When the bar is full, the dish stays in dishes without a place, for PlaceReadyDish to handle
	/// later. Hint step 4 is shown when a dish appears.
	/// </summary>
	public void CreateDish(DishSprite _dish)
	{
		GameObject dish_obj = Instantiate(dish_prefab);
		Dish dish = dish_obj.GetComponent<Dish>();
		dish.Init(_dish);
		BarPlace bar_place = null;
		if (FreeBarPlace(out bar_place))
		{
			dish.PutOnBar(bar_place);
		}
		dishes.Add(dish);

		AudioController.PlaySound(new_dish_sound);

		if (Instance.IsHintActive && Instance.HintNumber == 4)
		{
			Instance.ShowHint();
		}
	}

	/// <summary>
	/// The dish leaves the list before its Release.
	/// </summary>
	public void RemoveDish(Dish dish)
	{
		dishes.Remove(dish);
		dish.Release();
	}

	/// <summary>
	/// Goes through dishes in list order and gives each one reporting IsReady the next free bar
	/// place, while places remain.
	/// </summary>
	public void PlaceReadyDish()
	{
		for (int i = 0; i < dishes.Count; i++)
		{
			Dish dish = dishes[i];
			if (dish.IsReady)
			{
				BarPlace bar_place = null;
				if (FreeBarPlace(out bar_place))
				{
					dish.PutOnBar(bar_place);
				}
			}
		}
	}

	public void UpdateMoney()
	{
		money_text.text = MoneyController.Instance.DayMoney.ToString();
	}

	public void AddMoney(int _money)
	{
		MoneyController.Instance.AddDayMoney(_money);
		UpdateMoney();
	}

	/// <summary>
	/// For example, money 10, patients 0.8, ChairLevel 2 and DecorationsLevel 3 give 10*1.0*0.5=5,
	/// plus 10*2*0.1=2, plus 6, for 13. Adding 0.5 before truncation rounds 13 to 13.
	/// </summary>
	public int CalculateTips(int money, float patients)
	{
		float tips = money * (patients + 0.2f) * 0.5f;
		tips += money * Upgrades.Instance.ChairLevel * 0.1f;
		tips += Upgrades.Instance.DecorationsLevel * 2;
		return (int)(tips + 0.5f);
	}

	/// <summary>
	/// Money is saved in every case. When going to the catalog, the scene objects are left intact
	/// so that Init can resume the day.
	/// </summary>
	public override void Release()
	{
		MoneyController.Instance.SaveMoney();

		if (go_to_catalog)
		{
			return;
		}

		Waiter.Instance.Release();

		for (int i = 0; i < customers.Count; i++)
		{
			customers[i].Release();
		}
		customers.Clear();

		for (int i = 0; i < tables.Length; i++)
		{
			tables[i].Release();
		}

		for (int i = 0; i < dishes.Count; i++)
		{
			dishes[i].Release();
		}
		dishes.Clear();
	}

	/// <summary>
	/// For example, min 4 and max 8 pick an interval from 4 to 8. With start set, current_time
	/// begins 0 to 1.5 s short of it.
	/// </summary>
	private void ResetCustomerSpawnTime(bool start = false)
	{
		customer_spawn_time = Random.Range(min_customer_spawn_time, max_customer_spawn_time);
		current_time = start ? customer_spawn_time - Random.Range(0f, 1.5f) : 0f;
	}

	/// <summary>
	/// Lifts the sign to world y 6, then drops it with a bounce to local y 0.25 over 1.5 s.
	/// is_closed makes this happen once.
	/// </summary>
	private void CloseCafe()
	{
		is_closed = true;

		Vector3 pos = closed_table.position;
		pos.y = 6f;
		closed_table.position = pos;
		closed_table.gameObject.SetActive(true);

		closed_table.DOLocalMoveY(0.25f, 1.5f).SetEase(Ease.OutBounce);
	}

	#region processing
	public override void Process()
	{
		if (!IsPaused && !IsGameOver && IsGameReady)
		{
			TimeController.Instance.Process();
			
			Waiter.Instance.Process();

			for (int i = 0; i < customers.Count; i++)
			{
				customers[i].Process();
			}

			// Iterates backwards so that RemoveAt does not skip the next order.
			for (int i = order_dishes.Count - 1; i >= 0; i--)
			{
				OrderDish order_dish = order_dishes[i];
				order_dish.cook_time -= Time.deltaTime;
				if (order_dish.cook_time <= 0f)
				{
					CreateDish(order_dish.dish);
					order_dishes.RemoveAt(i);
					CheckOrderDishesCount();
				}
				else
				{
					// OrderDish is a struct, so the decremented copy is written back.
					order_dishes[i] = order_dish;
				}
			}

			if (HasSelectedCustomer())
			{
				UpdateArrowPosition();
			}

			if (!TimeController.Instance.IsDayOver)
			{
				current_time += Time.deltaTime;
				if (current_time >= customer_spawn_time)
				{
					int free_table_count = FreeTablesCount();
					int customers_count = WaitingTableCustomers().Count;

					// A guest spawns only when free tables outnumber the waiting groups.
					if (free_table_count > customers_count)
					{
						SpawnCustomer();
						ResetCustomerSpawnTime();
					}
					else
					{
						// When tables are full, the interval first becomes
						// extra_customer_spawn_time, and current_time keeps counting toward it.
						// When it is reached again, levels below 10 spawn only if nearly finished
						// eaters outnumber the queue, while later levels spawn anyway.
						if (customer_spawn_time != extra_customer_spawn_time)
						{
							customer_spawn_time = extra_customer_spawn_time;
						}
						else if (LevelsController.Instance.CurrentLevel < 10)
						{
							int customer_eating_count = EatingCustomersCount();

							if (customer_eating_count > customers_count)
							{
								SpawnCustomer();
								ResetCustomerSpawnTime();
							}
						}
						else
						{
							SpawnCustomer();
							ResetCustomerSpawnTime();
						}
					}
				}
			}
			else
			{
				// After closing time no one new arrives. The day ends once every guest has left
				// and every active table is FREE. Until then, the collect-all-money prompt is
				// enabled.
				if (!is_closed)
				{
					CloseCafe();
				}

				if (!IsCustomerInsideCafe())
				{
					if (IsTablesCleared())
					{
						GameOver();
						// Runs after GameOver so the prompt animation stops once the day has
						// ended.
						EnableCollectAllMoney(false);
					}
					else if (!collect_all_money_enabled)
					{
						EnableCollectAllMoney(true);
					}
				}
			}
		}
	}
	#endregion
}
