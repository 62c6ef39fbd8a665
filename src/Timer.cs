/*
 * Measures a span of scaled game time from construction. A zero duration counts as ended at once
 * and as fully complete.
 */
using UnityEngine;

public class Timer
{
	float start;
	float duration;

	public Timer() : this(0f)
	{
	}

	public Timer(float seconds)
	{
		start = Time.time;
		duration = seconds;
	}

	public bool IsEnded()
	{
		return Time.time >= start + duration;
	}

	public float GetCompletePercent()
	{
		return duration > 0f ? Mathf.Clamp01((Time.time - start) / duration) : 1f;
	}
}
