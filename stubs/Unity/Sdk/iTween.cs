// Stand-in for iTween: a component that moves (by an amount, in its own space) or scales its GameObject over frames, then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo,
		bounce
	}

	bool scale;
	Vector3 amount, from, applied;
	float time, elapsed;
	EaseType easeType;

	/// <summary>
	/// A trailing key without a value is dropped here; iTween's own Hash logs an error and returns
	/// null when the argument count is odd.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, false, (Vector3)args["amount"], args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, true, scale, Hash("time", time));
	}

	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>())
			tween.Finish();
	}

	static void Launch(GameObject target, bool scale, Vector3 amount, Hashtable args)
	{
		foreach (var other in target.GetComponents<iTween>())
		{
			if (other.scale == scale)
				other.Finish();
		}
		var tween = target.AddComponent<iTween>();
		tween.scale = scale;
		tween.amount = amount;
		// Only time and easetype are read from args; iTween also honours keys such as delay and
		// oncomplete.
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		object ease = args["easetype"];
		tween.easeType = ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : ease != null ? (EaseType)ease : EaseType.easeOutExpo;
	}

	void Start()
	{
		from = transform.localScale;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time <= 0f ? 1f : Math.Min(elapsed / time, 1f);
		float p = Ease(t);
		if (scale)
		{
			transform.localScale = from + (amount - from) * p;
		}
		else
		{
			transform.position += transform.rotation * (amount * p - applied);
			applied = amount * p;
		}
		if (t >= 1f)
			Finish();
	}

	float Ease(float t)
	{
		if (easeType != EaseType.bounce)
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f)
			return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
		if (t < 2.5f / 2.75f)
			return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
		return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
	}

	void Finish()
	{
		enabled = false;
		Destroy(this);
	}
}
