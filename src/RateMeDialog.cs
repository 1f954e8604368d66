/*
 * Shows a rate prompt and opens the store page for package_name. A need_ask flag in PlayerPrefs,
 * set to true on first run, decides whether AskRate shows the dialog.
 */
using UnityEngine;

public class RateMeDialog : MonoBehaviour
{
  public static RateMeDialog Instance;

  public GameObject dialog;
  private bool enable = false;

  public string package_name = "";

  private string ask_key = "need_ask";
  private bool need_ask = false;

  void Awake() {
    Instance = this;
  }

  // Use this for initialization
  void Start () {
    Init();
  }

  public void Init() {
    enable = false;
    dialog.SetActive(false);

    // Stores the default on first run so later sessions read it back.
    if (PlayerPrefs.HasKey(ask_key)) {
      need_ask = PlayerPrefs.GetInt(ask_key) == 1;
    } else {
      need_ask = true;
      PlayerPrefs.SetInt(ask_key, need_ask ? 1 : 0);
    }
  }

  public bool IsEnabled() {
    return enable;
  }

  public void EnableDialog(bool _enable) {
    enable = _enable;
    dialog.SetActive(enable);
  }

  public void AskRate() {
    EnableDialog(need_ask);
  }

  public void RateLater() {
    EnableDialog(false);
  }

  public void RateNow() {
    // Only RateNow clears need_ask, so after RateLater or GoToRate, AskRate keeps showing the
    // dialog on later calls.
    need_ask = false;
    PlayerPrefs.SetInt(ask_key, need_ask ? 1 : 0);
    Application.OpenURL("market://details?id=" + package_name);
    EnableDialog(false);
  }

  public void GoToRate() {
    Application.OpenURL("market://details?id=" + package_name);
    EnableDialog(false);
  }
}
