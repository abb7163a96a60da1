// Stand-in for the Unity engine: camera, light, renderers, meshes, materials, textures, animator and particles (nothing is drawn).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Color = 2
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; } = 60;
		public CameraClearFlags clearFlags { set { } }
		public Color backgroundColor { set { } }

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
		Soft
	}

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		public void SetColor(string propertyName, Color value)
		{
		}
	}

	public class Renderer : Component
	{
		public bool enabled { set { } }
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
					shared = new Material { name = shared.name + " (Instance)" };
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

		// Like the engine, the arrays are copied in and out.
		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = (Vector3[])value.Clone(); }
		}

		public Color[] colors
		{
			set { }
		}

		public Vector2[] uv
		{
			set { }
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", meshVertices = meshVertices };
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
	}

	public enum TextureFormat
	{
		BGRA32 = 14
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
		}

		/// <summary>Takes a PNG: checks its signature (nothing is decoded or drawn).</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < signature.Length)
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
			return true;
		}
	}

	public class Sprite : Object
	{
	}

	public class Animator : Behaviour
	{
		public bool applyRootMotion { set { } }

		public void SetFloat(string name, float value)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public EmissionModule emission
		{
			get { return new EmissionModule(); }
		}

		public struct EmissionModule
		{
			public bool enabled
			{
				set { }
			}
		}
	}
}
