// Stand-in for UnityEngine.Transform: local position, rotation and scale, composed through the parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return p; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		/// <summary>
		/// Unlike Unity, which rejects a parent that is this transform or lies below it, this stub
		/// does not check for that.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == p)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = go.activeInHierarchy;
			if ((object)p != null)
				p.children.Remove(this);
			else
				Player.roots.Remove(go);
			p = parent;
			if (p != null)
				p.children.Add(this);
			else if (!go.asset)
				Player.roots.Add(go);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 s = p != null ? p.lossyScale : Vector3.one;
				localScale = new Vector3(s.x != 0f ? scale.x / s.x : 0f, s.y != 0f ? scale.y / s.y : 0f, s.z != 0f ? scale.z / s.z : 0f);
			}
			if (Player.holding > 0 || wasActive == go.activeInHierarchy)
				return;
			if (wasActive)
				Player.Deactivate(go);
			else
				Player.Activate(go);
		}

		public Transform root
		{
			get { return p != null ? p.root : this; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.p)
				if (t == parent)
					return true;
			return false;
		}

		public Transform Find(string name)
		{
			int slash = name.IndexOf('/');
			string head = slash < 0 ? name : name.Substring(0, slash);
			foreach (Transform c in children)
				if (c.name == head)
				{
					Transform r = slash < 0 ? c : c.Find(name.Substring(slash + 1));
					if (r != null)
						return r;
				}
			return null;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 position
		{
			get { return p != null ? p.TransformPoint(localPosition) : localPosition; }
			set { localPosition = p != null ? p.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return p != null ? p.rotation * localRotation : localRotation; }
			set { localRotation = p != null ? Quaternion.Inverse(p.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return p != null ? Vector3.Scale(p.lossyScale, localScale) : localScale; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, position);
			return p != null ? p.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((p != null ? p.InverseTransformPoint(position) : position) - localPosition);
			return new Vector3(localScale.x != 0f ? v.x / localScale.x : 0f, localScale.y != 0f ? v.y / localScale.y : 0f, localScale.z != 0f ? v.z / localScale.z : 0f);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}
}
