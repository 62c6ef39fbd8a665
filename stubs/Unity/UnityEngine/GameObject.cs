// Stand-in for UnityEngine.GameObject: a named node of the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool kept, asset;
		Transform t;
		bool active = true;

		/// <summary>
		/// Any string is accepted here; Unity rejects a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity only takes layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			t = new Transform();
			Attach(t);
			Player.roots.Add(this);
			foreach (Type type in components)
				AddComponent(type);
		}

		public Transform transform
		{
			get { return t; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
			internal set { active = value; }
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (t.p != null ? t.p.gameObject.activeInHierarchy : !asset); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (Player.holding > 0)
				return;
			if (value)
				Player.Activate(this);
			else
				Player.Deactivate(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (!(c is Transform))
				Player.components.Add(c);
			return c;
		}

		internal void Walk(List<GameObject> into, bool includeInactive)
		{
			if (!includeInactive && !active)
				return;
			into.Add(this);
			foreach (Transform child in t.children)
				child.gameObject.Walk(into, includeInactive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			Component c = Attach((Component)Activator.CreateInstance(componentType, true));
			if (Player.holding == 0 && activeInHierarchy)
				Player.Wake(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Gather<T>(false, false, false);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = Gather<T>(true, false, false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Gather<T>(true, false, false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Gather<T>(true, includeInactive, false);
		}

		public T GetComponentInParent<T>()
		{
			T[] all = Gather<T>(false, false, true);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return Gather<T>(false, includeInactive, true);
		}

		internal T[] Gather<T>(bool children, bool includeInactive, bool parents)
		{
			List<GameObject> tree = new List<GameObject>();
			if (children)
			{
				if (includeInactive || activeInHierarchy || t.root.gameObject.asset)
					Walk(tree, includeInactive);
			}
			else if (parents)
			{
				for (Transform x = t; x != null; x = x.p)
					if (includeInactive || x.gameObject.activeInHierarchy)
						tree.Add(x.gameObject);
			}
			else
				tree.Add(this);
			List<T> found = new List<T>();
			foreach (GameObject g in tree)
				foreach (Component c in g.components)
					if (c is T x && !c.destroyed)
						found.Add(x);
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Player.Message(new List<GameObject> { this }, methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> up = new List<GameObject>();
			for (Transform x = t; x != null; x = x.p)
				up.Add(x.gameObject);
			Player.Message(up, methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> tree = new List<GameObject>();
			Walk(tree, false);
			Player.Message(tree, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			if (rooted)
				name = name.Substring(1);
			int slash = name.IndexOf('/');
			string head = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject g in Player.All(false))
				if (g.name == head && (!rooted || g.t.p == null))
				{
					Transform r = slash < 0 ? g.t : g.t.Find(name.Substring(slash + 1));
					if (r != null && r.gameObject.activeInHierarchy)
						return r.gameObject;
				}
			return null;
		}
	}
}
