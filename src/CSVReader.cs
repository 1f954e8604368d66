/*
 * Splits the text into rows of cells with a small state machine that tracks whether it is inside
 * quotes. The first row becomes the keys for every later row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reads a comma separated sheet into one dictionary a row, keyed by the header. A quoted cell may hold commas,
/// line breaks and doubled quotes.
/// </summary>
public class CSVReader {
  public static List<Dictionary<string, object>> Read(TextAsset data) {
    var rows = new List<List<string>>();
    var row = new List<string>();
    var cell = new StringBuilder();
    bool quoted = false;
    string text = data.text;

    for (int i = 0; i < text.Length; i++) {
      char c = text[i];
      if (quoted) {
        // Inside quotes, a doubled quote stands for one literal quote, so "a""b" reads as a"b.
        if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') {
          cell.Append('"');
          i++;
        } else if (c == '"') {
          quoted = false;
        } else {
          cell.Append(c);
        }
      } else if (c == '"') {
        quoted = true;
      } else if (c == ',') {
        row.Add(cell.ToString());
        cell.Length = 0;
      } else if (c == '\n') {
        row.Add(cell.ToString());
        cell.Length = 0;
        rows.Add(row);
        row = new List<string>();
      } else if (c != '\r') {
        cell.Append(c);
      }
    }
    // Keeps a last row that has no closing line break; a trailing line break adds no empty row.
    if (cell.Length > 0 || row.Count > 0) {
      row.Add(cell.ToString());
      rows.Add(row);
    }

    var list = new List<Dictionary<string, object>>();
    if (rows.Count == 0) return list;

    var header = rows[0];
    for (int r = 1; r < rows.Count; r++) {
      var entry = new Dictionary<string, object>();
      for (int j = 0; j < header.Count; j++) {
        // Short rows are padded with "" for missing cells; cells beyond the header are dropped.
        entry[header[j]] = j < rows[r].Count ? rows[r][j] : "";
      }
      list.Add(entry);
    }
    return list;
  }
}
