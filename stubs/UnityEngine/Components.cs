// Stand-in for the Unity engine (UnityEngine): materials, renderers, meshes, camera, physics bodies,
// sound, animator and the immediate-mode GUI. There is no renderer, physics or sound output here: these
// keep plain state. Written from what the scripts call; it is not Unity's code.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		internal readonly HashSet<string> keywords = new HashSet<string>();

		public Shader shader;
		public int renderQueue;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			ints = new Dictionary<string, int>(source.ints);
			keywords = new HashSet<string>(source.keywords);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : Color.white;
		public void SetInt(string name, int value) => ints[name] = value;
		public void EnableKeyword(string keyword) => keywords.Add(keyword);
		public void DisableKeyword(string keyword) => keywords.Remove(keyword);
	}

	public class Renderer : Component
	{
		private Material m_Material;

		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

		/// <summary>The renderer's own material, made on first use.</summary>
		public Material material
		{
			get => m_Material ??= new Material(Shader.Find("Standard"));
			set => m_Material = value;
		}

		internal override Component clone()
		{
			Renderer copy = (Renderer)base.clone();
			copy.m_Material = m_Material == null ? null : new Material(m_Material);
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
	}

	public class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
	}

	public class BoxCollider : Component { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
	}

	public class Rigidbody : Component
	{
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
	}

	public class FixedJoint : Component
	{
		public float breakForce = Mathf.Infinity;
		public Rigidbody connectedBody;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;

		/// <summary>The clip that Play() last played.</summary>
		public AudioClip played;

		public void Play() => played = clip;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		/// <summary>The state that Play() last started.</summary>
		public string state;

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
		public void Play(string stateName) => state = stateName;

		internal override Component clone()
		{
			Animator copy = (Animator)base.clone();
			copy.bools = new Dictionary<string, bool>(bools);
			return copy;
		}
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	/// <summary>Rects are in pixels from the top left, as Unity's GUI has them.</summary>
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		/// <summary>The text that Label() last drew.</summary>
		public static string drawn;

		public static void Label(Rect position, string text, GUIStyle style) => drawn = text;

		/// <summary>True when the pointer went down inside the rect this frame.</summary>
		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Input.GetKeyDown(KeyCode.Mouse0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }

	public enum BlendMode { SrcAlpha, OneMinusSrcAlpha }
}
