/*
 * Declares an edit-mode component with no members, so it runs no code of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SnapToGrid : MonoBehaviour
{
}
