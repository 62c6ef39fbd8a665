// Stand-in for UnityEngine colliders, Animator, ParticleSystem, TextMesh, LensFlare and AudioSource: keep their values (an Animator sends its clip event when triggered); simulate, draw and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
	}

	public class Collider2D : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		// The animation event (function name) that the clip started by eventTrigger calls; sent at once when the trigger is set.
		public string eventTrigger, eventFunction;

		public void SetTrigger(string name)
		{
			parameters[name] = true;
			if (name == eventTrigger)
				SendMessage(eventFunction);
		}
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;

		public void Play()
		{
		}

		public void Emit(int count)
		{
		}
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
		public Font font;
		public float characterSize = 1f;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = clip != null;
		}
	}
}
