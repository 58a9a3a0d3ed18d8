// Stand-in for the Unity engine: rendering data (renderers, materials, meshes, lights, cameras); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		/// <summary>Host side: a material with the given name.</summary>
		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { name = ""; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshRaw;

		public Mesh sharedMesh { get { return meshRaw; } set { meshRaw = value; } }
	}

	public class Renderer : Component
	{
		Material[] materialsRaw = new Material[0];
		/// <summary>The slots holding this renderer's own copies (made by material/materials).</summary>
		[NonSerialized] Material[] instances;

		public bool enabled { get { return enabledRaw; } set { enabledRaw = value; } }

		public Material sharedMaterial
		{
			get { return materialsRaw.Length > 0 ? materialsRaw[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])materialsRaw.Clone(); }
			set { materialsRaw = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>The first material, copied for this renderer on first access as Unity does.</summary>
		public Material material
		{
			get { return materialsRaw.Length > 0 ? Own(0) : null; }
			set { SetFirst(value); }
		}

		/// <summary>A copy of the array of this renderer's own materials.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < materialsRaw.Length; i++) Own(i);
				return (Material[])materialsRaw.Clone();
			}
			set { sharedMaterials = value; }
		}

		void SetFirst(Material m)
		{
			if (materialsRaw.Length == 0) materialsRaw = new Material[1];
			materialsRaw[0] = m;
		}

		Material Own(int i)
		{
			var m = materialsRaw[i];
			if (m == null) return null;
			if (instances == null || instances.Length != materialsRaw.Length) Array.Resize(ref instances, materialsRaw.Length);
			if (!ReferenceEquals(instances[i], m))
			{
				m = new Material(m) { name = m.name + " (Instance)" };
				materialsRaw[i] = instances[i] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	/// <summary>Scene-wide render settings; back to defaults on Engine.Reset.</summary>
	public static class RenderSettings
	{
		public static FogMode fogMode;
		public static Color fogColor;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color ambientLight;
		public static Material skybox;

		static RenderSettings()
		{
			Defaults();
			Engine.ResetHooks += Defaults;
		}

		static void Defaults()
		{
			fogMode = FogMode.ExponentialSquared;
			fogColor = new Color(0.5f, 0.5f, 0.5f);
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f);
			skybox = null;
		}
	}

	/// <summary>Editor drawing; nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	/// <summary>
	/// A camera over the whole screen (Screen.width x Screen.height), placed by its transform's position and rotation;
	/// perspective from fieldOfView (vertical, degrees) or orthographic from orthographicSize (half height).
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		float[] cullDistances = new float[32];

		/// <summary>Every camera made, in order; prefab copies and destroyed ones are skipped when asked.</summary>
		static readonly List<Camera> made = new List<Camera>();

		static Camera() { Engine.ResetHooks += made.Clear; }

		public Camera() { made.Add(this); }

		static List<Camera> Live()
		{
			made.RemoveAll(c => c.destroyed);
			return made.FindAll(c => c.gameObject != null && !c.gameObject.prefabOnly && c.isActiveAndEnabled);
		}

		/// <summary>Per-layer cull distances (0 means farClipPlane); the array is copied both ways.</summary>
		public float[] layerCullDistances
		{
			get { return (float[])cullDistances.Clone(); }
			set
			{
				if (value == null || value.Length != 32) { Debug.LogError("Array needs to contain exactly 32 floats for layerCullDistances."); return; }
				cullDistances = (float[])value.Clone();
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in Live())
					if (c.gameObject.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		Vector2 HalfExtents(float depth)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
			return new Vector2(h * aspect, h);
		}

		/// <summary>Screen pixel (x, y) at z units in front of the camera to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var half = HalfExtents(position.z);
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * local;
		}
	}
}
