/*
 * Declares an empty component listed in the UnityToolbag menu as Sorting Layer Exposed.
 */
namespace UnityToolbag {

    using UnityEngine;

    [AddComponentMenu("UnityToolbag/Sorting Layer Exposed")]
    public class SortingLayerExposed : MonoBehaviour {
    }

} // namespace UnityToolbag
