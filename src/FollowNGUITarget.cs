/*
 * Each frame, including in edit mode, places the target at the main-camera world point that lies
 * under the followed transform, or this one, as seen by the GUI camera, plus delta.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowNGUITarget : MonoBehaviour 
{
	public Transform follow;
	public Transform target;
	public Vector3 delta;

	// Update is called once per frame
	void Update ()
	{
		if (target) target.position = Camera.main.ScreenToWorldPoint(GuiBase.GuiCamera.WorldToScreenPoint(follow == null ? transform.position : follow.position)) + delta;
	}
}
