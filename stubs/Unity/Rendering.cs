// Stand-in for the Unity engine: camera, light, renderers, meshes, materials, textures, animator and particles (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam.enabled && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		internal Material()
		{
			colors["_Color"] = Color.white;
		}

		internal Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color
		{
			get { return colors["_Color"]; }
			set { colors["_Color"] = value; }
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer
	{
		Material shared = new Material();
		bool ownsMaterial;

		/// <summary>This renderer's own copy of its material, made on first access.</summary>
		public Material material
		{
			get
			{
				if (!ownsMaterial)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownsMaterial = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				ownsMaterial = true;
			}
		}

		internal override Component CopyFor(GameObject owner)
		{
			MeshRenderer copy = (MeshRenderer)base.CopyFor(owner);
			copy.ownsMaterial = false;
			return copy;
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];
		Color[] meshColors = new Color[0];
		Vector2[] meshUV = new Vector2[0];

		// Like the engine, the arrays are copied in and out.
		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = (Vector3[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])meshColors.Clone(); }
			set { meshColors = (Color[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])meshUV.Clone(); }
			set { meshUV = (Vector2[])value.Clone(); }
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", meshVertices = meshVertices, meshColors = meshColors, meshUV = meshUV };
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool ownsMesh;

		/// <summary>This filter's own copy of the shared mesh, made on first access.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownsMesh)
				{
					shared = shared == null ? new Mesh() : shared.Copy();
					ownsMesh = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				ownsMesh = false;
			}
		}

		internal override Component CopyFor(GameObject owner)
		{
			MeshFilter copy = (MeshFilter)base.CopyFor(owner);
			copy.ownsMesh = false;
			return copy;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		BGRA32 = 14
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes a PNG: checks its signature and reads the size from its header.</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < signature.Length; i++)
			{
				if (data[i] != signature[i])
				{
					return false;
				}
			}
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
			{
				return false;
			}
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public bool applyRootMotion { get; set; }

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.emitting; }
				set { system.emitting = value; }
			}
		}
	}
}
