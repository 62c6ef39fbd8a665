// Stand-in for NGUI's controls and layout (progress bars, toggles, popup list, input, grid, table, scroll view, anchors, root): values and change events, no drawing or layout.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.RoundToInt(mValue * (numberOfSteps - 1)) / (float)(numberOfSteps - 1) : mValue; }
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value && current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
		set { if (foregroundWidget != null) foregroundWidget.alpha = value; }
	}
}

public class UISlider : UIProgressBar
{
	// The arrow keys move a selected slider by one step (an eighth without steps).
	void OnKey(KeyCode key)
	{
		float step = numberOfSteps > 1 ? 1f / (numberOfSteps - 1) : 0.125f;
		if (enabled && (key == KeyCode.LeftArrow || key == KeyCode.RightArrow))
			value += key == KeyCode.LeftArrow ? -step : step;
	}
}

public class UIScrollBar : UISlider
{
	float mSize = 1f;

	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue;

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}
}

public class UIInput : MonoBehaviour
{
	string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }

	// Text typed while this input is selected is added to it.
	void Update()
	{
		// Input.inputString can hold backspace and return characters, and they are appended as
		// they are, while NGUI's input deletes on backspace and submits on return.
		if (UICamera.selectedObject == gameObject)
			value += Input.inputString;
	}
}

public class UIGrid : UIWidgetContainer
{
	/// <summary>
	/// Does nothing here, while NGUI's grid lays the children out in cells.
	/// </summary>
	public virtual void Reposition() { }
}

public class UITable : UIWidgetContainer
{
	public virtual void Reposition() { }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }

	public void UpdatePosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnClick : MonoBehaviour
{
	public void Center() { }
}

public class UIAnchor : MonoBehaviour
{
	public bool runOnlyOnce = true;

	protected void Start()
	{
		ScreenSizeChanged();
		if (runOnlyOnce) enabled = false;
	}

	protected void ScreenSizeChanged() { }
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

	public Style style;
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualWidth = 1280;
	public int manualHeight = 720;

	/// <summary>
	/// Always the manual height here, while NGUI's depends on the scaling style and the screen
	/// size.
	/// </summary>
	public int activeHeight { get { return manualHeight; } }

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
