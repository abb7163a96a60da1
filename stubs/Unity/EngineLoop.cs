// Stand-in for the Unity engine: the frame loop and the messages it sends to scripts (the stand-in's own API).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	/// <summary>Drives the scene as the engine's player loop would; tests and the start call it.</summary>
	public static class EngineLoop
	{
		/// <summary>Seconds that one frame advances Time.time (also deltaTime and fixedDeltaTime).</summary>
		public static float Step = 0.02f;

		/// <summary>Every exception thrown by a script callback, logged and otherwise ignored as the engine does.</summary>
		public static List<Exception> Errors = new List<Exception>();

		public static void Frame()
		{
			Scene.RunStarts();
			// Exactly one FixedUpdate per frame, where Unity runs none or several, as many as
			// fixed steps fit into the elapsed time.
			Scene.Broadcast("FixedUpdate");
			Scene.RunStarts();
			Scene.Broadcast("Update");
			Scene.Broadcast("LateUpdate");
			Scene.ApplyDestroys();
			Time.time += Step;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>Ends the scene as if the process ended: unsaved PlayerPrefs are lost.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Scene.objects)
			{
				Scene.MarkDestroyed(go);
			}
			Scene.objects.Clear();
			Scene.behaviours.Clear();
			Scene.pendingStart.Clear();
			Scene.pendingDestroy.Clear();
			Time.time = 0;
			Input.Clear();
			PlayerPrefs.Reload();
			Advertisement.Ready = true;
			Advertisement.Result = ShowResult.Finished;
			Application.OpenedURLs.Clear();
			Errors.Clear();
		}

		public static void Pause(bool paused)
		{
			Scene.SendToAll("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			Scene.SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>A trigger contact between two colliders, as the physics engine reports it.</summary>
		public static void Contact(Collider a, Collider b)
		{
			// Enter and Stay come together in one call, and neither isTrigger nor a Rigidbody is
			// checked; Unity sends OnTriggerEnter on the first physics step of a contact and
			// OnTriggerStay on later ones, and only when a trigger and a Rigidbody take part.
			Scene.SendToObject(a, "OnTriggerEnter", b);
			Scene.SendToObject(b, "OnTriggerEnter", a);
			Scene.SendToObject(a, "OnTriggerStay", b);
			Scene.SendToObject(b, "OnTriggerStay", a);
		}
	}

	/// <summary>The scene's objects, the script lifecycle and the deferred destroys.</summary>
	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, List<FieldInfo>> referenceFields = new Dictionary<Type, List<FieldInfo>>();

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
		}

		/// <summary>A message method declared, public or private, in the script's class or a base class.</summary>
		static MethodInfo Method(Type type, string message)
		{
			if (methods.TryGetValue((type, message), out MethodInfo found))
			{
				return found;
			}
			Type[] args = message == "OnApplicationPause" ? new[] { typeof(bool) }
				: message.StartsWith("OnTrigger") ? new[] { typeof(Collider) } : Type.EmptyTypes;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			}
			methods[(type, message)] = found;
			return found;
		}

		static void Send(MonoBehaviour b, string message, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), message);
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Exception error = e.InnerException ?? e;
				Debug.LogException(error);
				EngineLoop.Errors.Add(error);
			}
		}

		static void Enable(MonoBehaviour b)
		{
			Send(b, "OnEnable");
			if (!b.started)
			{
				pendingStart.Add(b);
			}
		}

		/// <summary>A script just attached: woken at once when its object is active in the scene.</summary>
		internal static void Added(MonoBehaviour b)
		{
			if (!b.go.inScene)
			{
				return;
			}
			behaviours.Add(b);
			if (b.go.activeInHierarchy)
			{
				b.awakened = true;
				Send(b, "Awake");
				if (b.enabled && !b.destroyed && b.go.activeInHierarchy)
				{
					Enable(b);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.awakened && !b.destroyed && b.go.inScene && b.go.activeInHierarchy)
			{
				if (b.enabled)
				{
					Enable(b);
				}
				else
				{
					Send(b, "OnDisable");
				}
			}
		}

		/// <summary>Awake (first time) and OnEnable, or OnDisable, down the objects whose activeInHierarchy changed.</summary>
		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed && (!active || go.activeInHierarchy))
				{
					if (active)
					{
						if (!b.awakened)
						{
							b.awakened = true;
							Send(b, "Awake");
						}
						if (b.enabled && !b.destroyed && go.activeInHierarchy)
						{
							Enable(b);
						}
					}
					else if (b.awakened && b.enabled)
					{
						Send(b, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.tf.children.ToArray())
			{
				if (child.go.activeSelf)
				{
					ActivationChanged(child.go, active);
				}
			}
		}

		/// <summary>Start for every enabled, active script that has not started; again until none is waiting.</summary>
		internal static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour[] waiting = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour b in waiting)
				{
					if (!b.destroyed && !b.started && b.enabled && b.go.activeInHierarchy)
					{
						b.started = true;
						Send(b, "Start");
					}
				}
			}
		}

		internal static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.started && b.enabled && b.go.activeInHierarchy && Method(b.GetType(), message) != null)
				{
					Send(b, message);
				}
			}
		}

		internal static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.awakened)
				{
					Send(b, message, arg);
				}
			}
		}

		internal static void SendToObject(Collider self, string message, Collider other)
		{
			GameObject go = self.gameObject;
			if (go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed)
				{
					Send(b, message, other);
				}
			}
		}

		internal static void ApplyDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] queued = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in queued)
				{
					DestroyNow(o);
				}
			}
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			if (o is GameObject go)
			{
				if (go.inScene && go.activeInHierarchy)
				{
					ActivationChanged(go, false);
				}
				if (go.tf.parentTf != null)
				{
					go.tf.parentTf.children.Remove(go.tf);
					go.tf.parentTf = null;
				}
				// No OnDestroy message is sent here, unlike Unity, which calls OnDestroy on the
				// awakened scripts of a destroyed object.
				MarkDestroyed(go);
			}
			else if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b && b.awakened && b.enabled && c.go.inScene && c.go.activeInHierarchy)
				{
					Send(b, "OnDisable");
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				o.destroyed = true;
			}
		}

		internal static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			foreach (Transform child in go.tf.children)
			{
				MarkDestroyed(child.go);
			}
		}

		/// <summary>Instantiate of a GameObject: the copy's references into the original hierarchy point into the copy.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(original, null, map);
			root.name = original.name + "(Clone)";
			foreach (Object copy in map.Values)
			{
				if (copy is Component c)
				{
					// Every instance field of an engine-object type is remapped here, and
					// ShallowCopy has already carried every field over, public or private; Unity
					// copies and remaps only serialized fields and leaves the others at their
					// initial values.
					foreach (FieldInfo f in ReferenceFields(c.GetType()))
					{
						if (f.GetValue(c) is Object value && map.TryGetValue(value, out Object counterpart))
						{
							f.SetValue(c, counterpart);
						}
					}
				}
			}
			RegisterTree(root);
			if (root.activeInHierarchy)
			{
				ActivationChanged(root, true);
			}
			return root;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component copy = c.CopyFor(go);
				map[c] = copy;
				go.components.Add(copy);
				if (c == source.tf)
				{
					go.tf = (Transform)copy;
				}
			}
			go.tf.parentTf = parent;
			if (parent != null)
			{
				parent.children.Add(go.tf);
			}
			foreach (Transform child in source.tf.children)
			{
				CopyTree(child.go, go.tf, map);
			}
			return go;
		}

		static void RegisterTree(GameObject go)
		{
			Register(go);
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour b)
				{
					behaviours.Add(b);
				}
			}
			foreach (Transform child in go.tf.children)
			{
				RegisterTree(child.go);
			}
		}

		static List<FieldInfo> ReferenceFields(Type type)
		{
			if (!referenceFields.TryGetValue(type, out List<FieldInfo> fields))
			{
				fields = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (typeof(Object).IsAssignableFrom(f.FieldType))
						{
							fields.Add(f);
						}
					}
				}
				referenceFields[type] = fields;
			}
			return fields;
		}
	}
}
