// Stand-in for the Unity engine: game objects, their components and their active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool activeSelf = true;
		// Scene objects get the lifecycle and are found by Find and FindObjectsOfType; prefab assets are not.
		internal bool inScene;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true, true)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool scene, bool withTransform)
		{
			this.name = name;
			if (withTransform)
			{
				tf = new Transform();
				tf.go = this;
				this.components.Add(tf);
			}
			if (scene)
			{
				Scene.Register(this);
			}
		}

		public Transform transform
		{
			get { return tf; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (tf.parentTf == null || tf.parentTf.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			activeSelf = value;
			if (inScene && was != activeInHierarchy)
			{
				Scene.ActivationChanged(this, !was);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>Depth first from this object; the scripts rely on it finding children of an inactive object too.</summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			if (found != null)
			{
				return found;
			}
			foreach (Transform child in tf.children)
			{
				found = child.go.GetComponentInChildren<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>This object and its children, depth first, skipping inactive objects.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			if (activeInHierarchy)
			{
				Collect(found);
			}
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in tf.children)
			{
				if (child.go.activeSelf)
				{
					child.go.Collect(found);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Required components are added first; a script is attached before its Awake and OnEnable run.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.type) == null)
				{
					AddComponent(req.type);
				}
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (typeof(RectTransform).IsAssignableFrom(type) && !(tf is RectTransform))
				{
					tf.ReplaceWith(new RectTransform());
				}
				return tf;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Scene.Added(mb);
			}
			return c;
		}

		/// <summary>Only active objects are found.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Scene.objects)
			{
				if (!go.destroyed && go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}
}
