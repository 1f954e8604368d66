/*
 * Declares an empty property attribute that can serve as a marker on serialized fields.
 */
namespace UnityToolbag {

    using UnityEngine;

    public class SortingLayerAttribute : PropertyAttribute {}

} // namespace UnityToolbag
