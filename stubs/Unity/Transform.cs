// Stand-in for the Unity engine: the transform hierarchy (local and world position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTf;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position
		{
			get { return parentTf == null ? localPos : parentTf.TransformPoint(localPos); }
			set { localPos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
			set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}

		/// <summary>Scales multiplied up the hierarchy (exact without rotated, non-uniform parents).</summary>
		public Vector3 lossyScale
		{
			get { return parentTf == null ? localScl : Vector3.Scale(parentTf.lossyScale, localScl); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Transform parent
		{
			get { return parentTf; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index outside 0 to childCount - 1 throws the list's ArgumentOutOfRangeException
			// here. Unity throws a UnityException saying that the transform child is out of
			// bounds.
			return children[index];
		}

		/// <summary>Rotates about the object's own axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		/// <summary>With worldPositionStays the world position, rotation and scale are kept.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, parentTf))
			{
				return;
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = go.activeInHierarchy;
			if (parentTf != null)
			{
				parentTf.children.Remove(this);
			}
			parentTf = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				localScl = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			if (go.inScene && wasActive != go.activeInHierarchy)
			{
				Scene.ActivationChanged(go, !wasActive);
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRot * Vector3.Scale(localScl, point) + localPos;
			return parentTf == null ? p : parentTf.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTf == null ? point : parentTf.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		internal override Component CopyFor(GameObject owner)
		{
			Transform copy = (Transform)base.CopyFor(owner);
			copy.parentTf = null;
			copy.children = new List<Transform>();
			return copy;
		}

		/// <summary>Puts another transform (a RectTransform) in this one's place, keeping values and hierarchy.</summary>
		internal void ReplaceWith(Transform other)
		{
			other.go = go;
			other.localPos = localPos;
			other.localRot = localRot;
			other.localScl = localScl;
			other.parentTf = parentTf;
			other.children = children;
			if (parentTf != null)
			{
				parentTf.children[parentTf.children.IndexOf(this)] = other;
			}
			foreach (Transform child in children)
			{
				child.parentTf = other;
			}
			go.components[go.components.IndexOf(this)] = other;
			go.tf = other;
			destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		Vector2 size;

		/// <summary>With the anchors at the parent's centre this is the local position.</summary>
		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		public Vector2 sizeDelta
		{
			get { return size; }
			set { size = value; }
		}

		public Vector2 pivot
		{
			// The pivot is dropped here and cannot be read back. Unity stores it, and it moves the
			// rectangle around the anchored position.
			set { }
		}
	}
}
