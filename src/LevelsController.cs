/*
 * Holds the player's level number, keeps it in PlayerPrefs, and derives each level's customer
 * spawn timings and target sum from it. Init must run first to load the stored level, and
 * IncreaseLevel and ResetLevels save the new value at once.
 */
using UnityEngine;

public class LevelsController : MonoBehaviour {
  private const string level_save_key = "CURRENT_LEVEL";
  private const int levels_per_location = 7;

  public static LevelsController Instance;

  private int current_level;

  public int CurrentLevel {
    get {
      return current_level;
    }
  }

  public int LevelsPerLocation {
    get {
      return levels_per_location;
    }
  }

  void Awake() {
    Instance = this;
  }

  public void Init() {
    current_level = PlayerPrefs.GetInt(level_save_key, 0);
  }

  private Level CreateLevel(float min_time, float max_time, float extra_time, int sum) {
    Level tmp = new Level();
    tmp.min_customer_spawn_time = min_time;
    tmp.max_customer_spawn_time = max_time;
    tmp.extra_cutomer_spawn_time = extra_time;
    tmp.target_sum = sum;
    return tmp;
  }

  public void Release() {
  }

  public Level GetCurrentLevelParams() {
    // Each timing falls by 0.2 per level inside its clamp, so level 10 gives 6, 12 and 20, and
    // min_time reaches its floor of 4 at level 20.
    float min_time = Mathf.Clamp(8 - (current_level * 0.2f), 4, 8);
    float max_time = Mathf.Clamp(14 - (current_level * 0.2f), 10, 14);
    float extra_time = Mathf.Clamp(22 - (current_level * 0.2f), 15, 22);
    // The integer division adds one to the step every ten levels, so level 9 gives 35 + 9 * 11 =
    // 134.
    int sum = 35 + (current_level * (10 + (current_level + 1) / 10));

    return CreateLevel(min_time, max_time, extra_time, sum);
  }

  public void IncreaseLevel() {
    current_level++;
    SaveCurrentLevel();
  }

  public void ResetLevels() {
    current_level = 0;
    SaveCurrentLevel();
  }

  private void SaveCurrentLevel() {
    PlayerPrefs.SetInt(level_save_key, current_level);
  }
}
