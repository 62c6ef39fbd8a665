// Stand-in for NGUI's buttons and input events: UIButton runs onClick on the OnClick message, UIEventListener forwards messages to its delegates, UICamera keeps the selection.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void Awake()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public override bool isEnabled
	{
		// A button with no collider counts as enabled here, while NGUI needs an enabled Collider
		// or Collider2D.
		get
		{
			Collider col = GetComponent<Collider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
}

public class UIKeyNavigation : MonoBehaviour
{
	public bool startsSelected;
}

public class UIButtonKeys : UIKeyNavigation
{
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void FloatDelegate(GameObject go, float delta);

	public VoidDelegate onClick;
	public FloatDelegate onScroll;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnScroll(float delta)
	{
		if (onScroll != null) onScroll(gameObject, delta);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();

	public static OnScreenResize onScreenResize;

	/// <summary>
	/// Setting this only stores the object, while NGUI's setter also sends OnSelect to the old and
	/// the new selection.
	/// </summary>
	public static GameObject selectedObject { get; set; }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
