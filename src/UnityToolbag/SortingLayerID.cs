/*
 * Declares an empty component listed in the UnityToolbag menu as Sorting Layer Changer.
 */
namespace UnityToolbag {

    using UnityEngine;

    [AddComponentMenu("UnityToolbag/Sorting Layer Changer")]
    public class SortingLayerID : MonoBehaviour {
    }

} // namespace UnityToolbag
