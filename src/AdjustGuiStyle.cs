/*
 * An empty component, limited to one per object, that also runs in edit mode.
 */
using UnityEngine;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class AdjustGuiStyle : MonoBehaviour
{
}
