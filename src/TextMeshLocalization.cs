/*
 * Sets the sibling TextMesh to the localized string for localization_key each time the object is
 * enabled.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshLocalization : MonoBehaviour {
  public string localization_key;

  public void OnEnable() {
    TextMesh text = GetComponent<TextMesh>();
    text.text = LocalizationManager.Instance.GetString(localization_key);
  }
}
