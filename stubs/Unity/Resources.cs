// Stand-in for the Unity engine: assets loaded from the Resources folder next to the build (JSON prefabs, WAV clips).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Resources/PATH.json is a prefab: {"name", "tag", "layer" (a name), "active",
	/// "components": [{"type": "BoxCollider", "isTrigger": true, ...}], "children": [...]}.
	/// Resources/PATH.wav is an audio clip named after the file.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (cache.TryGetValue(path, out Object asset))
			{
				return asset;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".json"))
			{
				asset = Prefab.Load(file + ".json", Path.GetFileName(path));
			}
			else if (File.Exists(file + ".wav"))
			{
				asset = LoadClip(file + ".wav");
			}
			if (asset != null)
			{
				cache[path] = asset;
			}
			return asset;
		}

		static AudioClip LoadClip(string file)
		{
			byte[] data = File.ReadAllBytes(file);
			if (data.Length < 12 || data[0] != 'R' || data[1] != 'I' || data[2] != 'F' || data[3] != 'F' || data[8] != 'W' || data[9] != 'A' || data[10] != 'V' || data[11] != 'E')
			{
				throw new InvalidDataException(file + " is not a WAV file.");
			}
			return new AudioClip { name = Path.GetFileNameWithoutExtension(file) };
		}
	}

	/// <summary>Builds a prefab asset: not in the scene (no lifecycle, not found) until instantiated.</summary>
	internal static class Prefab
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static GameObject Load(string file, string defaultName)
		{
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
			GameObject root = Build(doc.RootElement, null, defaultName);
			Wire(root, root);
			return root;
		}

		static GameObject Build(JsonElement e, Transform parent, string defaultName)
		{
			GameObject go = new GameObject(Text(e, "name") ?? defaultName, false, true);
			go.tag = Text(e, "tag") ?? "Untagged";
			go.layer = LayerMask.NameToLayer(Text(e, "layer") ?? "Default");
			go.activeSelf = !e.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
			if (parent != null)
			{
				go.tf.parentTf = parent;
				parent.children.Add(go.tf);
			}
			if (e.TryGetProperty("components", out JsonElement components))
			{
				foreach (JsonElement c in components.EnumerateArray())
				{
					Component component = go.AddComponent(FindType(c.GetProperty("type").GetString()));
					foreach (JsonProperty p in c.EnumerateObject())
					{
						if (p.Name != "type")
						{
							Set(component, p.Name, p.Value);
						}
					}
				}
			}
			if (e.TryGetProperty("children", out JsonElement children))
			{
				foreach (JsonElement child in children.EnumerateArray())
				{
					Build(child, go.tf, "GameObject");
				}
			}
			return go;
		}

		static string Text(JsonElement e, string key)
		{
			return e.TryGetProperty(key, out JsonElement v) ? v.GetString() : null;
		}

		/// <summary>An engine type (UnityEngine, UnityEngine.UI) or a game script, from any loaded assembly.</summary>
		static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type type))
			{
				return type;
			}
			type = Search(name);
			if (type == null)
			{
				// The game's assembly may not be loaded yet: load what the loaded assemblies reference.
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					foreach (AssemblyName reference in a.GetReferencedAssemblies())
					{
						try
						{
							Assembly.Load(reference);
						}
						catch (Exception e) when (e is IOException || e is BadImageFormatException)
						{
						}
					}
				}
				type = Search(name);
			}
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				throw new InvalidDataException("Unknown component type in a prefab: " + name);
			}
			types[name] = type;
			return type;
		}

		static Type Search(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = a.GetType("UnityEngine." + name) ?? a.GetType("UnityEngine.UI." + name) ?? a.GetType(name);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		static void Set(Component component, string member, JsonElement value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo property = component.GetType().GetProperty(member, flags);
			if (property != null && property.CanWrite)
			{
				property.SetValue(component, Convert(value, property.PropertyType));
				return;
			}
			throw new InvalidDataException(component.GetType().Name + " has no member " + member);
		}

		/// <summary>Booleans, floats, [x, y, z] vectors, and a vertex count for a mesh.</summary>
		static object Convert(JsonElement value, Type type)
		{
			if (type == typeof(bool)) return value.GetBoolean();
			if (type == typeof(float)) return value.GetSingle();
			if (type == typeof(Mesh)) return new Mesh { vertices = new Vector3[value.GetInt32()] };
			List<float> n = new List<float>();
			foreach (JsonElement x in value.EnumerateArray())
			{
				n.Add(x.GetSingle());
			}
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
			throw new InvalidDataException("Prefab values of type " + type.Name + " are not supported.");
		}

		/// <summary>An empty public GameObject field is given the object of that name below, as the editor saved it.</summary>
		static void Wire(GameObject go, GameObject root)
		{
			foreach (Component c in go.components)
			{
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.FieldType == typeof(GameObject) && f.GetValue(c) == null)
					{
						GameObject named = Named(go, f.Name, true) ?? Named(root, f.Name, false);
						if (named != null)
						{
							f.SetValue(c, named);
						}
					}
				}
			}
			foreach (Transform child in go.tf.children)
			{
				Wire(child.go, root);
			}
		}

		static GameObject Named(GameObject go, string name, bool skipSelf)
		{
			if (!skipSelf && go.name == name)
			{
				return go;
			}
			foreach (Transform child in go.tf.children)
			{
				GameObject found = Named(child.go, name, false);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
