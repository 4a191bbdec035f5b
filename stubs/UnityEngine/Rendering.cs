// Stand-in for the Unity engine's rendering types. Nothing is drawn: Engine sends
// OnWillRenderObject for what each camera faces, GL and RenderTexture keep what was drawn and
// GUILayout keeps this frame's labels.
using System.Collections.Generic;

namespace UnityEngine {
	public class Mesh : Object {
	}

	public class Texture : Object {
		// Not in Unity, which loads textures from assets.
		public Texture() {
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;

		/// <summary>
		/// Empty here; Unity's SetGlobalShaderProperty assigns this render texture to the named
		/// global shader property.
		/// </summary>
		public void SetGlobalShaderProperty(string propertyName) {
		}
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Renderer owner;
		public Texture mainTexture;
		public int renderQueue = 2000;
		public int passCount { get; private set; }

		// Not in Unity, which makes materials from shaders.
		public Material(int passCount = 1) {
			this.passCount = passCount;
		}

		public Material(Material source) {
			colors = new Dictionary<string, Color>(source.colors);
			name = source.name;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
			passCount = source.passCount;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName) {
			Color c;
			colors.TryGetValue(propertyName, out c);
			return c;
		}

		public void SetColor(string propertyName, Color color) {
			colors[propertyName] = color;
		}

		/// <summary>
		/// Always returns true and sets up nothing, whereas Unity's SetPass activates the given
		/// shader pass for drawing.
		/// </summary>
		public bool SetPass(int pass) {
			return true;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial {
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		// Copies each shared material on first use, as Unity does; a renderer without one gets a
		// plain material.
		public Material[] materials {
			get {
				if (sharedMaterials.Length == 0)
					sharedMaterials = new Material[] { new Material() };
				for (int i = 0; i < sharedMaterials.Length; i++) {
					if (sharedMaterials[i].owner != this) {
						sharedMaterials[i] = new Material(sharedMaterials[i]);
						sharedMaterials[i].owner = this;
					}
				}
				return (Material[])sharedMaterials.Clone();
			}
		}

		public Material material {
			get { return materials[0]; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1;
		public float shadowStrength = 1;
	}

	public class Camera : Behaviour {
		public static Camera current;
		public Color backgroundColor;
		public float fieldOfView = 60;

		internal static List<Camera> Active() {
			List<Camera> list = new List<Camera>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy && go.camera != null && go.camera.enabled)
					list.Add(go.camera);
			return list;
		}
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float emissionRate = 10;
		public bool enableEmission = true;
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	public static class RenderSettings {
		public static Color ambientLight;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color fogColor;

		internal static void Reset() {
			ambientLight = fogColor = new Color(0, 0, 0, 0);
			fogStartDistance = fogEndDistance = 0;
		}
	}

	public static class GL {
		public const int QUADS = 7;
		// Not in Unity: each Begin / End drawn, with its target and vertices.
		public static List<Primitive> drawn = new List<Primitive>();
		static Primitive current;
		static Vector2 texCoord;

		public class Primitive {
			public int mode;
			public RenderTexture target;
			public List<Vector3> vertices = new List<Vector3>();
			public List<Vector2> texCoords = new List<Vector2>();
		}

		/// <summary>
		/// PushMatrix, PopMatrix and LoadOrtho do nothing in this stub; in Unity they save, restore
		/// and replace the GL matrices.
		/// </summary>
		public static void PushMatrix() {
		}

		public static void PopMatrix() {
		}

		public static void LoadOrtho() {
		}

		public static void Begin(int mode) {
			current = new Primitive { mode = mode, target = RenderTexture.active };
		}

		public static void TexCoord2(float x, float y) {
			texCoord = new Vector2(x, y);
		}

		public static void Vertex3(float x, float y, float z) {
			current.vertices.Add(new Vector3(x, y, z));
			current.texCoords.Add(texCoord);
		}

		public static void End() {
			drawn.Add(current);
		}
	}

	public static class GUILayout {
		// Not in Unity: this frame's labels.
		public static List<string> labels = new List<string>();

		public static void Label(string text) {
			labels.Add(text);
		}

		/// <summary>
		/// Leaves no gap here, unlike Unity's GUILayout.Space, which adds the given space to the
		/// layout.
		/// </summary>
		public static void Space(float pixels) {
		}
	}
}
