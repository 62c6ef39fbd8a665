/*
 * Scrolls the world map by moving an orthographic camera within the bounds of the map's renderers
 * and level buttons. Every scroll path ends in SetScrollAbsolute. That method clamps the camera so
 * its view stays inside the bounds, or centres it when the map is smaller than the view. It then
 * moves the camera at once or tweens it, and mirrors the result into WorldMapLogic's scroll
 * values. Drags start in OnMouseDown and are followed each frame in Update while the left button
 * stays down, and a level button released at its press point counts as a tap.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignMapUnity : MonoBehaviour
{
	static CampaignMapUnity instance;

	public MapVolume mapVolume;
	public MapScrollType mapScrollType = MapScrollType.Vertical;
	public Camera mapCamera;
	public GameObject FinalDot;
	public GameObject dotPrefab;
	public GameObject linePrefab;
	public float scrollTime = 0.5f;

	Bounds mapBounds;
	bool dragging;
	Vector3 dragStart;
	Vector3 cameraStart;

	public static CampaignMapUnity GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		// Bounds are cached here; if the map's content changes later, SetCollider has to run
		// again.
		SetCollider();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public List<LevelButtonNew> GetLevelButtonList()
	{
		return new List<LevelButtonNew>(GetComponentsInChildren<LevelButtonNew>(true));
	}

	public Bounds GetBounds()
	{
		// The bounds start as a point at the map's own position, so that position is always inside
		// them.
		Bounds bounds = new Bounds(transform.position, Vector3.zero);
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
		{
			bounds.Encapsulate(renderer.bounds);
		}
		foreach (LevelButtonNew button in GetLevelButtonList())
		{
			bounds.Encapsulate(new Bounds(button.transform.position, Vector3.zero));
		}
		return bounds;
	}

	// The area that takes the drags and limits the scrolling.
	public void SetCollider()
	{
		mapBounds = GetBounds();
	}

	public void Resize()
	{
		if (mapCamera != null)
		{
			SetScrollAbsolute(mapCamera.transform.position, true);
		}
	}

	Vector2 HalfView()
	{
		// Half the visible size in world units: orthographicSize is half the height, scaled by the
		// aspect ratio for the width; e.g. size 5 on 1920x1080 gives (8.89, 5).
		return new Vector2(mapCamera.orthographicSize * Screen.width / Screen.height, mapCamera.orthographicSize);
	}

	public Vector2 GetScreenSizePercent()
	{
		if (mapCamera == null)
		{
			return Vector2.one;
		}
		Vector2 view = HalfView() * 2f;
		Vector3 size = mapBounds.size;
		// The fraction of the map visible on each axis, 1 when the map fits; e.g. a map 20 wide
		// with a view 10 wide gives 0.5.
		return new Vector2(size.x > view.x ? view.x / size.x : 1f, size.y > view.y ? view.y / size.y : 1f);
	}

	public float GetCurrentMapXOffset()
	{
		return mapBounds.min.x;
	}

	public float GetCurrentMapYOffset()
	{
		return mapBounds.min.y;
	}

	public float GetCurrentMapWidth()
	{
		return mapBounds.size.x;
	}

	public float GetCurrentMapHeight()
	{
		return mapBounds.size.y;
	}

	static float Fit(float value, float min, float max, float half)
	{
		// Example: bounds 0..20 with a half of 5 clamp 2 to 5 and 18 to 15; bounds 0..8 with a
		// half of 5 always give the centre, 4.
		return max - min <= 2f * half ? (min + max) / 2f : Mathf.Clamp(value, min + half, max - half);
	}

	static float Percent(float value, float min, float max, float half)
	{
		// Same example: bounds 0..20, a half of 5 and a camera at 10 give (10-0-5)/(20-10) = 0.5;
		// a map too small to scroll gives 0.
		return max - min <= 2f * half ? 0f : (value - min - half) / (max - min - 2f * half);
	}

	public void SetScrollAbsolute(Vector3 position, bool instant)
	{
		if (mapCamera == null)
		{
			return;
		}
		Vector2 half = HalfView();
		Vector3 min = mapBounds.min, max = mapBounds.max;
		Transform cameraTransform = mapCamera.transform;
		// z stays the camera's own, so only x and y ever change.
		position = new Vector3(Fit(position.x, min.x, max.x, half.x), Fit(position.y, min.y, max.y, half.y), cameraTransform.position.z);
		if (instant)
		{
			cameraTransform.position = position;
		}
		else
		{
			// The target is converted into the parent's space, since TweenPosition drives the
			// local position.
			TweenPosition.Begin(mapCamera.gameObject, scrollTime, cameraTransform.parent != null ? cameraTransform.parent.InverseTransformPoint(position) : position);
		}
		WorldMapLogic logic = WorldMapLogic.GetInstance();
		if (logic != null)
		{
			logic.ignoreCallbacks = true;
			WorldMapLogic.SetHorizontalScrollValue(Percent(position.x, min.x, max.x, half.x));
			// The vertical value is inverted: the camera at the top of the map gives 0, and at the
			// bottom 1.
			WorldMapLogic.SetVerticalScrollValue(1f - Percent(position.y, min.y, max.y, half.y));
			logic.ignoreCallbacks = false;
		}
	}

	public void ScrollToObject(GameObject target)
	{
		SetScrollAbsolute(target.transform.position, false);
	}

	public void SetScrollPercent(float? x, float? y = null)
	{
		if (mapCamera == null)
		{
			return;
		}
		Vector2 half = HalfView();
		Vector3 min = mapBounds.min, max = mapBounds.max, position = mapCamera.transform.position;
		if (x != null)
		{
			// The inverse of Percent: 0 puts the view's left edge on the map's left edge, and 1
			// puts its right edge on the map's right edge; y is not inverted here, so 0 is the
			// bottom.
			position.x = min.x + half.x + x.Value * (max.x - min.x - 2f * half.x);
		}
		if (y != null)
		{
			position.y = min.y + half.y + y.Value * (max.y - min.y - 2f * half.y);
		}
		SetScrollAbsolute(position, true);
	}

	// Starts dragging the map; a level button of a 2D map passes its own presses here.
	public void OnMouseDown()
	{
		if (mapCamera != null && !IngamePopup.PopupsShown())
		{
			dragging = true;
			// The drag is measured from this screen point and camera position, not step by step.
			dragStart = Input.mousePosition;
			cameraStart = mapCamera.transform.position;
		}
	}

	// A level button of a 2D map released where the press began was tapped, not dragged: it opens its level popup.
	public void OnLevelButtonUp(LevelButtonNew button)
	{
		// Screen positions are compared exactly, so any movement at all counts as a drag and opens
		// no popup.
		if (mapVolume == MapVolume._2D && !IngamePopup.PopupsShown() && Input.mousePosition == dragStart)
		{
			GuiBase.TryShowDifficultySelectorPopup(CampaignLevelIndex.ConvertLevelConfig(button.currentLevel), false);
		}
	}

	void Update()
	{
		// Releasing the left button ends the drag.
		dragging = dragging && Input.GetMouseButton(0);
		if (dragging)
		{
			// Pixels convert to world units by 2 × orthographicSize / Screen.height, and the
			// camera moves against the pointer so the map follows it; e.g. with size 5 on a screen
			// 1080 high, 200 px up moves the camera about 1.85 units down.
			SetScrollAbsolute(cameraStart - (Input.mousePosition - dragStart) * (2f * mapCamera.orthographicSize / Screen.height), true);
		}
	}
}
