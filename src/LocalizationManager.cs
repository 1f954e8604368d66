/*
 * Loads a CSV text asset into a table that maps a string key to a language name to a text, then
 * serves strings for the language that Languages reports. Init must finish before GetString is
 * called, and is_ready lets other components check that.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour {
  const string KEY = "Keys";

  public static LocalizationManager Instance = null;
  public static bool is_ready = false;

  public TextAsset strings;

  public Dictionary<string, Dictionary<string, string>> languages;

  void Awake() {
    Instance = this;
  }

  public void Init() {
    var list = CSVReader.Read(strings);

    languages = new Dictionary<string, Dictionary<string, string>>();

    for (int i = 0; i < list.Count; i++) {
      var key = list[i][KEY].ToString().Trim();
      if (key.Length == 0) continue;
      // Blank keys and keys wrapped in square brackets are skipped, so those rows add no entry.
      if (key[0] == '[' && key[key.Length - 1] == ']') continue;
      var lang = new Dictionary<string, string>();
      foreach (var pair in list[i]) {
        if (!(pair.Key.Equals(KEY))) {
          lang.Add(pair.Key.Trim(), pair.Value.ToString().Trim());
        }
      }
      // A key repeated in the sheet makes this Add throw.
      languages.Add(key, lang);
    }
    is_ready = true;
  }

  public string GetString(string key) {
    if (languages.ContainsKey(key)) {
      if (languages[key].ContainsKey(Languages.Instance.GetLanguageName())) {
        return languages[key][Languages.Instance.GetLanguageName()];
      } else {
        print("WARNING: Does not exist '" + Languages.Instance.GetLanguageName() + "' string for key '" + key + "'.");
        // Falls back to the English column of the same row.
        return languages[key]["English"];
      }
    } else {
      print("WARNING: Does not exist key '" + key + "'.");
      // A missing key returns a visible marker string rather than null.
      return "####";
    }
  }
}
