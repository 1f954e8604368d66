/*
 * Fills the sibling UI Text with the localized string for localization_key on enable, but only
 * once LocalizationManager is ready. Until then the text stays as it is.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextLocalization : MonoBehaviour {
  public string localization_key;

  public void OnEnable() {
    if (LocalizationManager.is_ready) {
      Text text = GetComponent<Text>();
      text.text = LocalizationManager.Instance.GetString(localization_key);
    }
  }
}
