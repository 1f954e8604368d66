using UnityEngine;

/// <summary>
/// The chosen language, named as the columns of the strings sheet; until one is chosen, the device's.
/// </summary>
public class Languages : MonoBehaviour {
  private const string language_key = "language";

  public static Languages Instance;

  void Awake() {
    Instance = this;
  }

  public string GetLanguageName() {
    return PlayerPrefs.GetString(language_key, Application.systemLanguage.ToString());
  }

  public void SetLanguage(string language_name) {
    PlayerPrefs.SetString(language_key, language_name);
  }
}
