// Stand-in for the Unity engine: the base of engine objects, components and script behaviours.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // Equals stays by reference; == also treats a destroyed object as null.
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
			{
				Scene.pendingDestroy.Add(obj);
			}
		}

		/// <summary>A GameObject is copied with its children and components into the scene; other objects are copied.</summary>
		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject go)
			{
				return Scene.Clone(go);
			}
			Object copy = original.ShallowCopy();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		/// <summary>Components of that type on active scene objects; the array's element type is that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Scene.objects)
			{
				if (!go.destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (type.IsInstanceOfType(c))
						{
							found.Add(c);
						}
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
	}
#pragma warning restore CS0660, CS0661

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>();
		}

		/// <summary>The copy that Instantiate puts on the copied object; references are remapped afterwards.</summary>
		internal virtual Component CopyFor(GameObject owner)
		{
			Component copy = (Component)ShallowCopy();
			copy.go = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Toggling a script sends OnEnable/OnDisable while its object is active.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					if (this is MonoBehaviour mb)
					{
						Scene.EnabledChanged(mb);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakened;
		internal bool started;

		internal override Component CopyFor(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CopyFor(owner);
			copy.awakened = false;
			copy.started = false;
			return copy;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
