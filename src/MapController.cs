/*
 * Runs the map scene between levels: it hides the cafe icons not yet reached, slides a large
 * character in with localized text, and can move a small character icon on to the next cafe.
 * OnClick steps through one of three flows, the first-run intro, the final outro or a plain
 * next-location scene, and each ends by switching to the Playground scene. The flags intro_1,
 * intro_2, character_enabled and character_moved record how far a flow has gone, and animating
 * blocks taps while tweens run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class MapController : BaseController {
  public static MapController Instance;

  public SpriteRenderer[] cafe_icons;
  public SpriteRenderer character_icon;

  public Transform character_big;
  public Transform map_title;

  public CanvasGroup text_group;
  public Text character_text;

  public CanvasGroup tap_to_continue;

  public AudioClip music;
  public AudioSource source;

  private int current_location_number = 0;

  private bool go_to_next_location = false;

  private bool character_enabled;
  private bool character_moved;

  private bool intro = false;
  bool intro_1 = false;
  bool intro_2 = false;

  private bool outro = false;

  private bool animating = false;

  private float character_movespeed = 3.0f;

  void Awake() {
    Instance = this;
  }

  public bool GoToNextLocation {
    set {
      go_to_next_location = value;
    }
  }

  public bool IsIntro {
    get {
      return PlayerPrefs.GetInt("Intro", 1) == 1;
    }
  }

  public bool IsAnimating {
    get {
      return animating;
    }
  }

  public bool NeedShowCutscene {
    get {
      int level = LevelsController.Instance.CurrentLevel;
      int level_per_location = LevelsController.Instance.LevelsPerLocation;
      // With 7 levels per location, levels 7, 14 and 21 pass this test and levels 0 and 13 do not.
      // The Outro flag must also still hold its default of 1.
      if (level != 0 && level % level_per_location == 0 && PlayerPrefs.GetInt("Outro", 1) == 1) {
        // The scene plays once per level, until its skip flag is stored.
        return IsCurrentLevelCutsceneNotSkipped();
      }

      return false;
    }
  }

  public override void Init() {
    current_location_number = LevelsController.Instance.CurrentLevel / LevelsController.Instance.LevelsPerLocation;
    // Level 14 gives 14 / 7 = 2, and subtracting one gives location 1. Levels 0 to 13 all map to
    // location 0.
    current_location_number = current_location_number == 0 ? 0 : current_location_number - 1;
    character_icon.transform.position = GetCharacterPosition(-1);

    intro = IsIntro;
    intro_1 = false;
    intro_2 = false;

    character_enabled = false;
    character_moved = false;

    // The outro shows only when the current location is the last cafe icon and its PlayerPrefs
    // flag still holds the default of 1.
    outro = current_location_number == cafe_icons.Length - 1 && PlayerPrefs.GetInt("Outro", 1) == 1;

    animating = false;

    AudioController.PlayMusic(source, music, true);

    PrepareItems();

    // The half-second delay lets the scene appear before a flow starts, and the intro takes
    // priority over the outro.
    DOVirtual.DelayedCall(0.5f, () => {
      if (intro) {
        ShowIntro();
      } else if (outro) {
        ShowOutro();
      } else {
        ShowCharacter();
      }
    });
  }

  private void PrepareItems() {
    // In the intro every cafe icon is hidden. Otherwise icons up to the current location stay
    // visible, so at location 1 of 5 icons 0 and 1 stay and 2 to 4 are hidden.
    int startFade = intro ? 0 : current_location_number + 1;
    for (int i = startFade; i < cafe_icons.Length; i++) {
      HideRender(cafe_icons[i]);
    }

    if (intro) {
      HideRender(character_icon);
      map_title.position = map_title_pos + Vector3.up * map_title_dy;
    } else {
      map_title.position = map_title_pos;
    }

    text_group.alpha = 0.0f;
    tap_to_continue.alpha = 0.0f;

    // The large character always starts 6 units below its shown position, so ShowCharacter can
    // slide it up.
    character_big.position = character_big_pos + Vector3.up * character_big_dy;
  }

  private void HideRender(SpriteRenderer render) {
    Color col = render.color;
    col.a = 0.0f;
    render.color = col;
  }

  private Tweener ShowRender(SpriteRenderer render) {
    float time = 0.5f;
    return render.DOFade(1.0f, time);
  }

  private void EnableTapToContinue(bool enable) {
    float target = enable ? 1.0f : 0.0f;
    float time = 0.5f;
    tap_to_continue.DOFade(target, time);
  }

  Vector3 map_title_pos = new Vector3(-4.3f, 4.2f, 0.0f);
  Vector3 character_big_pos = new Vector3(-4.0f, -3.5f, 0.0f);

  private float map_title_dy = 2.0f;
  private float character_big_dy = -6.0f;

  private void ShowIntro() {
    float time = 0.5f;
    animating = true;
    map_title.DOMove(map_title_pos, time, false).SetEase(Ease.OutQuad).OnComplete(() => {
      ShowCharacter();
      intro_1 = true;
    });
  }

  private void ShowIntroCafe() {
    float time = 0.5f;
    animating = true;
    // Fades in the cafe at the current location and then the small character, each after a
    // 0.2-second delay. animating clears only after both fades finish.
    cafe_icons[current_location_number].DOFade(1.0f, time).SetDelay(0.2f).OnComplete(() => {
      character_icon.DOFade(1.0f, time).SetDelay(0.2f).OnComplete(() => {
        EnableTapToContinue(true);
        animating = false;
      });
    });
  }

  private void ShowOutro() {
    ShowCharacter();
  }

  private void ShowCharacter() {
    string text = intro
      ? LocalizationManager.Instance.GetString("intro")
      : outro
        ? LocalizationManager.Instance.GetString("outro")
        : LocalizationManager.Instance.GetString("next_location");

    character_text.text = text;

    float time = 0.75f;
    animating = true;
    character_big.DOMove(character_big_pos, time, false).SetEase(Ease.OutQuad).OnComplete(() => {
      text_group.DOFade(1.0f, 0.5f).OnComplete(() => {
        EnableTapToContinue(true);
        animating = false;

        character_enabled = true;
      });
    });
  }

  /// <summary>
  /// The reverse of ShowCharacter: the text fades out, the character slides down, then the callback runs.
  /// </summary>
  private void HideCharacter(TweenCallback callback) {
    float time = 0.75f;
    animating = true;
    character_enabled = false;
    text_group.DOFade(0.0f, 0.5f).OnComplete(() => {
      character_big.DOMove(character_big_pos + Vector3.up * character_big_dy, time, false).SetEase(Ease.OutQuad).OnComplete(() => {
        animating = false;
        callback();
      });
    });
  }

  /// <summary>
  /// The default of -1 means the current location, and the icon sits 0.8 units to the left of its
  /// cafe.
  /// </summary>
  private Vector3 GetCharacterPosition(int location_number = -1) {
    if (location_number == -1) {
      location_number = current_location_number;
    }
    Vector3 pos = cafe_icons[location_number].transform.position;
    float dx = -0.8f;
    pos.x += dx;
    return pos;
  }

  private void MoveCharacterToNextLocation() {
    float fade_time = 0.5f;
    animating = true;
    cafe_icons[current_location_number + 1].DOFade(1.0f, fade_time).OnComplete(() => {
      Vector3 new_position = GetCharacterPosition(current_location_number + 1);
      float distance = Vector3.Distance(new_position, character_icon.transform.position);
      // Travel time scales with distance at 3 units per second, so 6 units take 2 seconds.
      float time = distance / character_movespeed;

      character_icon.transform.DOMove(new_position, time, false).OnComplete(() => {
        current_location_number++;
        animating = false;
        character_moved = true;
        EnableTapToContinue(true);
      });
    });
  }

  public void SkipIntro() {
    PlayerPrefs.SetInt("Intro", 0);
  }

  public void SkipOutro() {
    PlayerPrefs.SetInt("Outro", 0);
  }

  private void SkipCutsceneForCurrentLevel() {
    // The flag key uses level + 1, so level 14 stores Skip_level_15, and
    // IsCurrentLevelCutsceneNotSkipped must read the same key.
    int level = LevelsController.Instance.CurrentLevel + 1;
    PlayerPrefs.SetInt("Skip_level_" + level, 1);
  }

  /// <summary>
  /// An unset key reads as 0, so a level's scene counts as not skipped until its flag is stored.
  /// </summary>
  private bool IsCurrentLevelCutsceneNotSkipped() {
    int level = LevelsController.Instance.CurrentLevel + 1;
    return PlayerPrefs.GetInt("Skip_level_" + level, 0) == 0;
  }

  public void OnClick() {
    EnableTapToContinue(false);

    // Each tap moves its flow forward one step. In the intro, the first tap after the character
    // appears hides it and shows the cafe, and the next tap leaves for Playground. A tap before
    // intro_1 is set does nothing.
    if (intro) {
      if (intro_2) {
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
      } else if (intro_1) {
        HideCharacter(() => {
          ShowIntroCafe();
        });
        intro_2 = true;
      }
    } else if (outro) {
      SkipOutro();
      GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
    } else {
      if (character_enabled) {
        HideCharacter(() => {
          MoveCharacterToNextLocation();
        });
      } else if (character_moved) {
        // The level's scene is marked skipped only once the character has reached the next cafe.
        SkipCutsceneForCurrentLevel();
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
      }
    }
  }

  public override void Release() {
    character_icon.transform.DOKill();
  }

  public override void Process() {
  }
}
