// Stand-in for NGUI's UITweener: drives a factor from 0 to 1 over duration after delay, once a frame in Update, and fires onFinished when a Once tween ends.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut, BubblingIn, BubblingOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public bool steeperCurves;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;

	public float amountPerDelta
	{
		get
		{
			if (duration == 0f) return 1000f;
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(1f / duration) * (mAmountPerDelta < 0f ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected virtual void Start()
	{
		Update();
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;
		mFactor += duration == 0f ? 1f : amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != this)
			{
				UITweener before = current;
				current = this;
				List<EventDelegate> list = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(list);
				foreach (EventDelegate ed in list)
				{
					if (ed != null && !ed.oneShot && !onFinished.Contains(ed)) onFinished.Add(ed);
				}
				current = before;
			}
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		const float s = 1.70158f;
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				if (steeperCurves) val *= val;
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				if (steeperCurves) val = 1f - (1f - val) * (1f - val);
				break;
			// This stub ignores steeperCurves for EaseInOut, whereas NGUI's UITweener also
			// steepens the EaseInOut curve when that flag is set.
			case Method.EaseInOut:
				val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
				break;
			case Method.BounceIn:
				val = BounceLogic(val);
				break;
			case Method.BounceOut:
				val = 1f - BounceLogic(1f - val);
				break;
			case Method.BubblingIn:
				val -= 1f;
				val = val * val * ((s + 1f) * val + s) + 1f;
				break;
			case Method.BubblingOut:
				val = val * val * ((s + 1f) * val - s);
				break;
		}
		OnUpdate(val, isFinished);
	}

	float BounceLogic(float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) return 7.5625f * (val -= 0.545454f) * val + 0.75f;
		if (val < 0.90909f) return 7.5625f * (val -= 0.818181f) * val + 0.9375f;
		return 7.5625f * (val -= 0.9545454f) * val + 0.984375f;
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		if (!enabled)
		{
			enabled = true;
			mStarted = false;
		}
		Update();
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public virtual void SetStartToCurrentValue() { }

	public virtual void SetEndToCurrentValue() { }

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
