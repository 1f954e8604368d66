/*
 * Passes touches to MapController.OnClick unless a tween is running, and always returns true.
 */
using UnityEngine;

public class MapControllerTouch : InputBase {
  public override bool OnTouchDown(Vector2 point) {
    if (!MapController.Instance.IsAnimating) {
      MapController.Instance.OnClick();
    }
    return true;
  }
}
