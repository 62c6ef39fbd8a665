// Stand-in for Unity's player loop (not Unity API): the scene table, scene loads, frames, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal class Call
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;

			internal Call(MonoBehaviour owner, string method, double due, float rate)
			{
				this.owner = owner;
				this.method = method;
				this.due = due;
				this.rate = rate;
			}
		}

		internal static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Call> invokes = new List<Call>();
		internal static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static List<WWW> downloads = new List<WWW>();
		internal static int holding, activeIndex = -1;
		internal static string activeName = "";
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static bool quitSent;
		const double Eps = 1e-6;

		public static bool quitting;

		public static List<GameObject> Roots
		{
			get { return new List<GameObject>(roots); }
		}

		public static void AddScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		internal static int IndexOf(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Value.Key == name)
					return s.Key;
			return -1;
		}

		public static void LoadScene(string name)
		{
			LoadScene(IndexOf(name));
		}

		// additive: the scene's roots join those loaded, and the active scene stays.
		public static void LoadScene(int index, bool additive = false)
		{
			if (!scenes.TryGetValue(index, out KeyValuePair<string, Action> scene))
			{
				Debug.LogError("Scene " + index + " is not in the scene table");
				return;
			}
			if (!additive)
			{
				foreach (GameObject g in roots.ToArray())
					if (!g.kept)
						Object.Kill(g);
				activeIndex = index;
				activeName = scene.Key;
				Time.levelStart = Time.now;
			}
			holding++;
			try
			{
				scene.Value();
			}
			finally
			{
				holding--;
			}
			if (holding == 0)
				foreach (GameObject g in roots.ToArray())
					Activate(g);
		}

		// A new root outside the scene, as a prefab asset is: inactive in hierarchy (no messages), found by nothing, kept across loads.
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			roots.Remove(g);
			g.asset = true;
			return g;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !quitting; i++)
				Frame();
		}

		public static void Frame()
		{
			Input.NextFrame();
			Time.frames++;
			// Every frame here is a fixed 1/30 s of real time, scaled by timeScale. In Unity,
			// deltaTime is the measured length of the last frame.
			Time.delta = Time.timeScale / 30f;
			Time.now += Time.delta;
			Time.real += 1.0 / 30.0;
			if (loads.Count > 0)
			{
				AsyncOperation op = loads[0];
				if (op.loaded < 0.9f)
					op.loaded = 0.9f;
				else if (op.allowSceneActivation)
				{
					loads.RemoveAt(0);
					LoadScene(op.scene, op.additive);
					op.loaded = 1f;
					op.done = true;
				}
			}
			foreach (WWW w in downloads.ToArray())
			{
				// Wait blocks until the download ends, so each download finishes by the next
				// frame. Unity's WWW keeps running across frames without stopping the game.
				w.task.Wait();
				w.done = true;
				downloads.Remove(w);
			}
			components.RemoveAll(c => c.destroyed);
			for (List<Component> todo; (todo = components.FindAll(c => c.live && !c.started)).Count > 0;)
				foreach (Component c in todo)
					if (c.live && !c.started)
					{
						c.started = true;
						Send(c, "Start", null);
					}
			for (; Time.fixedDeltaTime > 0f && Time.fixedNow + Time.fixedDeltaTime <= Time.now + Eps; Time.fixedNow += Time.fixedDeltaTime)
				Pass("FixedUpdate");
			Pass("Update");
			foreach (Call call in invokes.ToArray())
			{
				if (!invokes.Contains(call) || call.due > Time.now + Eps)
					continue;
				if (call.rate > 0f && call.owner)
					call.due += call.rate;
				else
					invokes.Remove(call);
				if (call.owner)
					Send(call.owner, call.method, null);
			}
			foreach (Coroutine co in coroutines.ToArray())
				if (!(co.wait is WaitForEndOfFrame) && Alive(co) && Time.frames > co.frame && Ready(co.wait, co))
					Step(co);
			Pass("LateUpdate");
			// OnGUI is sent once per frame here. Unity can call it several times a frame, once for
			// each GUI event such as layout and repaint.
			Pass("OnGUI");
			foreach (Coroutine co in coroutines.ToArray())
				if (co.wait is WaitForEndOfFrame && Alive(co))
					Step(co);
			coroutines.RemoveAll(co => co.done);
			List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= Time.now + Eps);
			doomed.RemoveAll(d => d.Value <= Time.now + Eps);
			foreach (KeyValuePair<Object, double> d in due)
				Object.Kill(d.Key);
			if (quitting && !quitSent)
			{
				quitSent = true;
				Pass("OnApplicationQuit");
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in roots.ToArray())
				Object.Kill(g);
			roots.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
			loads.Clear();
			downloads.Clear();
			scenes.Clear();
			holding = 0;
			activeIndex = -1;
			activeName = "";
			quitting = quitSent = false;
			Time.Reset();
		}

		internal static List<GameObject> All(bool includeInactive)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject g in roots.ToArray())
				g.Walk(all, includeInactive);
			return all;
		}

		static void Pass(string message)
		{
			foreach (Component c in components.ToArray())
				if (c.live && c.started && !c.destroyed)
					Send(c, message, null);
		}

		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!g.activeInHierarchy)
					return;
				if (!(c is Transform))
					Wake(c);
			}
			foreach (Transform t in g.transform.children.ToArray())
				Activate(t.gameObject);
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed)
				return;
			if (!c.awoke)
			{
				c.awoke = true;
				Send(c, "Awake", null);
			}
			if (!c.live && !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
			{
				c.live = true;
				Send(c, "OnEnable", null);
			}
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (c.live)
				{
					c.live = false;
					Send(c, "OnDisable", null);
				}
				foreach (Coroutine co in coroutines)
					if (co.owner == c)
						co.done = true;
			}
			foreach (Transform t in g.transform.children.ToArray())
				Deactivate(t.gameObject);
		}

		internal static MethodInfo Method(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo m))
				return m;
			for (int n = withArg ? 1 : 0; m == null && n >= 0; n--)
				for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
					foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == name && x.GetParameters().Length == n)
						{
							m = x;
							break;
						}
			return methods[(type, name, withArg)] = m;
		}

		internal static bool Send(Component target, string name, object[] args)
		{
			MethodInfo m = Method(target.GetType(), name, args != null);
			if (m == null)
				return false;
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator e && target is MonoBehaviour mb)
					mb.StartCoroutine(e);
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
			return true;
		}

		internal static void Message(List<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (GameObject g in targets)
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (!c.destroyed && Send(c, name, value == null ? null : new[] { value }))
							found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool Alive(Coroutine co)
		{
			if (!co.done && (!co.owner || !co.owner.gameObject.activeInHierarchy))
				co.done = true;
			return !co.done;
		}

		static bool Ready(object wait, Coroutine co)
		{
			if (wait is Coroutine c)
				return c.done;
			if (wait is WaitForSeconds)
				return co.until <= Time.now + Eps;
			if (wait is WWW w)
				return w.isDone;
			if (wait is AsyncOperation a)
				return a.isDone;
			return true;
		}

		internal static void Step(Coroutine co)
		{
			bool more = false;
			try
			{
				more = !co.done && co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			if (!more || co.done)
			{
				co.done = true;
				Coroutine w = co.waiter;
				co.waiter = null;
				if (w != null && Alive(w) && w.wait == co)
					Step(w);
				return;
			}
			object cur = co.routine.Current;
			co.frame = Time.frames;
			if (cur is IEnumerator inner)
				cur = co.owner.StartCoroutine(inner);
			co.wait = cur;
			if (cur is Coroutine c && !c.done)
				c.waiter = co;
			if (cur is WaitForSeconds s)
				co.until = Time.now + s.seconds;
		}
	}
}
