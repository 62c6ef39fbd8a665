/*
 * Shifts the main panel's offset object away from a visible side panel by half the side panel's
 * size, and copies widget depth from another MainPanel.
 */
using UnityEngine;

/// <summary>
/// this panel dynamically positioned depending on SidePanel
/// </summary>
[ExecuteInEditMode]
public class MainPanel: MonoBehaviour
{
	public Transform offsetObject;
	
	public void Sync(SidePanel sidePanel)
	{
		Transform t = offsetObject;
		if (t == null)
		{
			Debug.LogError("No offset found!");
			return;
		}

		// A shown Left panel of size 300 puts the offset at x = 150, a Top panel of the same size
		// at y = -150, and a hidden panel resets it to zero.
		if (sidePanel.shown)
		{
			switch (sidePanel.pos)
			{
			case SidePanel.PanelPosition.Left:
				t.localPosition = new Vector3(sidePanel.size/2f, 0, 0);
				break;
			case SidePanel.PanelPosition.Right:
				t.localPosition = new Vector3(-sidePanel.size/2f, 0, 0);
				break;
			case SidePanel.PanelPosition.Bottom:
				t.localPosition = new Vector3(0, sidePanel.size/2f, 0);
				break;
			case SidePanel.PanelPosition.Top:
				t.localPosition = new Vector3(0, -sidePanel.size/2f, 0);
				break;
			}
		}
		else
		{
			t.localPosition = Vector3.zero;
		}
	}

	internal void SetDepth(MainPanel mainPanel)
	{
		GetComponent<UIWidget>().depth = mainPanel.GetComponent<UIWidget>().depth;
	}
}
