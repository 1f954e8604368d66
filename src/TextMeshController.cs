using UnityEngine;
using System.Text;

/// <summary>
/// Wraps a text onto lines of at most line_length characters on its TextMesh, breaking between words.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TextMeshController : MonoBehaviour {
  public int line_length = 20;

  private TextMesh text_mesh;

  public void Awake() {
    text_mesh = GetComponent<TextMesh>();
  }

  public void WrapText(string text) {
    var result = new StringBuilder();
    int line = 0;
    foreach (string word in text.Split(' ')) {
      if (line > 0 && line + 1 + word.Length > line_length) {
        result.Append('\n');
        line = 0;
      } else if (line > 0) {
        result.Append(' ');
        line++;
      }
      result.Append(word);
      line += word.Length;
    }
    text_mesh.text = result.ToString();
  }
}
