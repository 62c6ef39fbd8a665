// Stand-in for UnityEngine.Object: base of engine objects; Instantiate, Destroy, Find, and Unity's null after Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.destroyed;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
				Player.doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			Kill(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored here, so a prefab asset is destroyed as well. Unity
			// refuses to destroy an asset unless this is true.
			Kill(obj);
		}

		internal static void Kill(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			// A Transform is skipped here with no message. Unity also refuses to destroy a
			// Transform, but it logs an error.
			if (c is Transform)
				return;
			List<Component> all = new List<Component>();
			List<GameObject> tree = new List<GameObject>();
			if (go != null)
			{
				go.Walk(tree, true);
				foreach (GameObject g in tree)
					all.AddRange(g.components);
			}
			else if (c != null)
				all.Add(c);
			foreach (Component x in all)
				if (x.live)
				{
					x.live = false;
					Player.Send(x, "OnDisable", null);
				}
			foreach (Component x in all)
				if (x.awoke && !x.destroyed)
				{
					x.awoke = false;
					Player.Send(x, "OnDestroy", null);
				}
			if (go != null)
			{
				if (go.transform.p != null)
					go.transform.p.children.Remove(go.transform);
				go.transform.p = null;
				Player.roots.Remove(go);
			}
			else if (c != null && c.gameObject != null)
				c.gameObject.components.Remove(c);
			foreach (Component x in all)
				x.destroyed = true;
			foreach (GameObject g in tree)
				g.destroyed = true;
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go)
				go.transform.root.gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, go =>
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			});
		}

		static Object Clone(Object original, Action<GameObject> place)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Player.holding++;
			GameObject copy;
			try
			{
				copy = Copy(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopySerialized(pair.Key, pair.Value, typeof(Component), map, 0);
				copy.name = src.name + "(Clone)";
				if (place != null)
					place(copy);
			}
			finally
			{
				Player.holding--;
			}
			if (Player.holding == 0)
				Player.Activate(copy);
			return map[original];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelf = src.activeSelf;
			if (parent != null)
				go.transform.SetParent(parent, false);
			Transform a = src.transform, b = go.transform;
			b.localPosition = a.localPosition;
			b.localRotation = a.localRotation;
			b.localScale = a.localScale;
			map[src] = go;
			map[a] = b;
			foreach (Component c in src.components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in a.children)
				Copy(child.gameObject, b, map);
			return go;
		}

		// Copies the fields Unity serializes (public or [SerializeField], not [NonSerialized]); the others keep what the constructor made.
		static void CopySerialized(object from, object to, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = from.GetType(); t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
						f.SetValue(to, Remap(f.GetValue(from), map, depth));
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(Object).Assembly || typeof(Object).IsAssignableFrom(t)
				|| t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && (t.IsSerializable || t.IsValueType);
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth = 0)
		{
			if (v is EventDelegate d)
				return d.callback?.Target is Object t ? new EventDelegate((EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), map.TryGetValue(t, out Object m) ? m : t, d.callback.Method)) { oneShot = d.oneShot } : null;
			if (v != null && depth < 10 && v.GetType().IsClass && v.GetType().IsSerializable && v.GetType().Assembly != typeof(object).Assembly && !(v is Object))
			{
				object copy = Activator.CreateInstance(v.GetType(), true);
				CopySerialized(v, copy, typeof(object), map, depth + 1);
				return copy;
			}
			if (v is Object o)
				return map.TryGetValue(o, out Object r) ? r : v;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
				{
					object r = Remap(e, map, depth);
					if (r != null || !(e is EventDelegate))
						copy.Add(r);
				}
				return copy;
			}
			return v;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Player.All(false))
			{
				if (type.IsInstanceOfType(g))
					found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}
	}
}
