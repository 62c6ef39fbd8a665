/*
 * Docks a panel to one screen edge. Sync anchors panelSprite to the edge chosen by pos, size wide
 * or tall. In the editor outside play mode it also forces the stretch to Both and renames the
 * object, and then it lets mainPanel adjust to this panel. SetVisible toggles the object and
 * re-syncs, and Show and Hide slide it over 0.3 s between an offscreen start and the origin.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIStretch))]
[ExecuteInEditMode]
public class SidePanel : MonoBehaviour
{
	public enum PanelPosition
	{
		Left, Right, Bottom, Top
	}

	public PanelPosition pos;

	/// <summary>
	/// Panel thickness across the docked edge, in UI units.
	/// </summary>
	public int size = 360;
	/// <summary>
	/// Extra distance beyond size so the panel starts fully offscreen.
	/// </summary>
	public int tweenOffset;

	public UIWidget panelSprite;
	public MainPanel mainPanel;

	internal bool shown;

	void Sync()
	{
		if (!Application.isPlaying)
		{
			var stretcher = GetComponent<UIStretch>();
			stretcher.style = UIStretch.Style.Both;

			name = "SidePanel";
		}

		if (panelSprite != null)
		{
			// An unanchored sprite stops Sync before the mainPanel step as well.
			if (!panelSprite.isAnchored)
			{
				Debug.LogError("Anchor not found for side panel!", gameObject);
				return;
			}

			switch (pos)
			{
				case PanelPosition.Left:
				{
					// The Rect fields are only used as four offsets: x for left, y for right,
					// height for top and width for bottom; Left spans from 0 to +size from the
					// left edge.
					var rect = new Rect(0, size, 0, 0);
					panelSprite.leftAnchor.Set(0, rect.x);
					panelSprite.rightAnchor.Set(0, rect.y);
					panelSprite.topAnchor.Set(1, rect.height);
					panelSprite.bottomAnchor.Set(0, rect.width);
					panelSprite.pivot = UIWidget.Pivot.Left;
				}
					break;
				case PanelPosition.Right:
				{
					// Right puts both sides on the right edge, with the left side -size inward.
					var rect = new Rect(-size, 0, 0, 0); 
					panelSprite.leftAnchor.Set(1, rect.x);
					panelSprite.rightAnchor.Set(1, rect.y);
					panelSprite.topAnchor.Set(1, rect.height);
					panelSprite.bottomAnchor.Set(0, rect.width);
					panelSprite.pivot = UIWidget.Pivot.Right;
				}
					break;
				case PanelPosition.Top:
				{
					// Top puts both on the top edge, with the bottom -size inward.
					var rect = new Rect(0, 0, -size, 0); 
					panelSprite.leftAnchor.Set(0, rect.x);
					panelSprite.rightAnchor.Set(1, rect.y);
					panelSprite.topAnchor.Set(1, rect.height);
					panelSprite.bottomAnchor.Set(1, rect.width);
					panelSprite.pivot = UIWidget.Pivot.Top;
				}
					break;
				case PanelPosition.Bottom:
				{
					// Bottom puts both on the bottom edge, with the top +size upward.
					var rect = new Rect(0, 0, 0, size); 
					panelSprite.leftAnchor.Set(0, rect.x);
					panelSprite.rightAnchor.Set(1, rect.y);
					panelSprite.topAnchor.Set(0, rect.height);
					panelSprite.bottomAnchor.Set(0, rect.width);
					panelSprite.pivot = UIWidget.Pivot.Bottom;
				}
					break;
			}
			panelSprite.UpdateAnchors();
		}

		if (mainPanel != null)
		{
			mainPanel.Sync(this);
		}
	}

	public void SetVisible(bool showSidePanel)
	{
		shown = showSidePanel;
		// Sync runs after the active state changes in both branches, so mainPanel sees the new
		// state.
		if (shown)
		{
			NGUITools.SetActiveSelf(gameObject, true);
			Sync();
		}
		else
		{
			NGUITools.SetActiveSelf(gameObject, false);
			Sync();
		}
	}

	public Vector3 GetStartPosition()
	{
		switch (pos)
		{
			case PanelPosition.Left:
				// With size 360 and tweenOffset 40, Left starts at (-400, 0, 0).
				return new Vector3(-size - tweenOffset, 0, 0);
			case PanelPosition.Right:
				return new Vector3(size + tweenOffset, 0, 0);
			case PanelPosition.Bottom:
				return new Vector3(0, -size - tweenOffset, 0);
			case PanelPosition.Top:
				return new Vector3(0, size + tweenOffset, 0);
			default:
				return Vector3.zero;
		}
	}

	public Vector3 GetEndPosition()
	{
		return Vector3.zero;
	}

	public void Hide()
	{
		// Hide slides from wherever the panel is now, while Show always restarts from the
		// offscreen point.
		var tween = TweenPosition.Begin(gameObject, .3f, GetStartPosition());
		GuiSettings.SetEaseMethod(tween, UITweener.Method.EaseOut);
	}
	
	public void Show()
	{
		var tween = TweenPosition.Begin(gameObject, .3f, GetEndPosition());
		tween.from = GetStartPosition();
		GuiSettings.SetEaseMethod(tween, UITweener.Method.EaseOut);
	}

	/// <summary>
	/// Copies the other panel's depths; that panel needs a panelSprite.
	/// </summary>
	internal void SetDepth(SidePanel sidePanel)
	{
		GetComponent<UIWidget>().depth = sidePanel.GetComponent<UIWidget>().depth;
		panelSprite.depth = sidePanel.panelSprite.depth;
	}
}
