/*
 * Shows a list of page objects one at a time, advancing on a fixed-step timer while Play is set;
 * when the last page's time runs out, the scene's after-comix action runs and paging wraps to the
 * first page.
 */
using System.Collections.Generic;
using UnityEngine;

public class Comix : MonoBehaviour {
	private GameObject _ActivePage;
	private int _ActivePageIndex = -1;

	[Tooltip("Will switch pages while true")]
	public bool Play = true;
	[Tooltip("How long each page will be shown")]
	public float PageShowTime = 2.0f;
	private float LeftPageShowTime;

	public int ActivePageIndex
	{
		get { return (ActivePage != null) ? _ActivePageIndex : -1; }
		// Out-of-range values wrap: Count or more becomes 0 and a negative value becomes Count-1;
		// only a real change hides the old page and shows the new one.
		set
		{
			if (value >= Pages.Count)
			{
				value = 0;
			}
			if (value < 0)
			{
				value = Pages.Count - 1;
			}
			if (value != _ActivePageIndex)
			{
				if (_ActivePage != null)
				{
					NGUITools.SetActive(_ActivePage, false);
				}
				_ActivePage = Pages[value];
				NGUITools.SetActive(_ActivePage, true);
				_ActivePageIndex = value;
			}
		}
	}

	
	public List<GameObject> Pages = new List<GameObject>();
	public GameObject ActivePage { get { return _ActivePage; } }

	void Start () {
		ActivePageIndex = 0;
		LeftPageShowTime = PageShowTime;
	}

	void FixedUpdate () {
		if (!Play)
			return;
		// Fixed-step time is used, so with PageShowTime 2.0 and 0.02-second steps each page lasts
		// 100 updates.
		LeftPageShowTime -= Time.fixedDeltaTime;
		if (LeftPageShowTime <= 0)
		{
			if (ActivePageIndex == Pages.Count - 1 && The.scenesLogic.afterComixAction != null)
				The.scenesLogic.afterComixAction();
			ActivePageIndex++;
			LeftPageShowTime = PageShowTime;
		}
	}
}
