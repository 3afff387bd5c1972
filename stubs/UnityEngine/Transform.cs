// Stands in for the Unity engine: Transform and RectTransform (hierarchy, sibling order, plain positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// World position = parent's world position + local position (rotation and scale are not applied to positions).
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 localPos, scale = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t.parentT is not null) t = t.parentT; return t; } }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			var world = position;
			var worldRot = rotation;
			var oldRoot = root.go;
			if (parentT is not null) parentT.kids.Remove(this);
			else Host.roots.Remove(go);
			parentT = p;
			if (p is not null) p.kids.Add(this);
			else { Host.roots.Add(go); go.ddol = oldRoot.ddol; go.prefab = oldRoot.prefab; }
			// Only the world position and rotation are restored here. Unity's SetParent with
			// worldPositionStays also keeps the world scale, which this stub leaves as the old
			// local scale.
			if (worldPositionStays) { position = world; rotation = worldRot; }
			Host.Refresh(go);
		}

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 position
		{
			get => parentT is null ? localPos : parentT.position + localPos;
			set => localPos = parentT is null ? value : value - parentT.position;
		}
		public Vector3 localScale { get => scale; set => scale = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Quaternion rotation
		{
			get => parentT is null ? localRot : parentT.rotation * localRot;
			set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		// Path of child names; inactive children are found too.
		public Transform Find(string n) => Find(this, n.Split('/'), 0);
		static Transform Find(Transform t, string[] parts, int i)
		{
			foreach (var k in t.kids)
				if (k.go.name == parts[i]) { var hit = i == parts.Length - 1 ? k : Find(k, parts, i + 1); if (hit is not null) return hit; }
			return null;
		}

		public int GetSiblingIndex() => parentT is not null ? parentT.kids.IndexOf(this) : Host.roots.IndexOf(go);
		public void SetSiblingIndex(int index)
		{
			if (parentT is not null) Move(parentT.kids, this, index);
			else Move(Host.roots, go, index);
		}
		static void Move<T>(List<T> list, T item, int index) { list.Remove(item); list.Insert(System.Math.Clamp(index, 0, list.Count), item); }
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// Index-based, as Unity's: changing the children while iterating skips or repeats.
		public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }

		internal virtual void CopyFrom(Transform s) { localPos = s.localPos; localRot = s.localRot; scale = s.scale; }
	}

	// Every GameObject's transform is a RectTransform; anchoredPosition follows localPosition.
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		internal override void CopyFrom(Transform s) { base.CopyFrom(s); sizeDelta = ((RectTransform)s).sizeDelta; }
	}
}
