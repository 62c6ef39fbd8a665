/*
 * One-shot deadline measured in real time, so Time.timeScale does not affect it.
 */
using UnityEngine;

public class RealTimer
{
	float end;

	public RealTimer(int seconds)
	{
		end = Time.realtimeSinceStartup + seconds;
	}

	public bool IsEnded()
	{
		return Time.realtimeSinceStartup >= end;
	}
}
