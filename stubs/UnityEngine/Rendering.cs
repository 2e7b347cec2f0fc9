// Stand-in for the Unity engine's rendering: Renderer, Material, Shader, Camera, RenderSettings, ParticleSystem and
// GUILayout. They keep the values set on them and draw nothing; Camera does the projection maths of a real camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>Any shader name is found (the stand-in has no shader files to miss).</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>A material keeps its properties by name; like the default shader it starts with _Color and _MainTex.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object> { { "_Color", Color.white }, { "_MainTex", null } };

		public Shader shader;

		Material() { }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			props = new Dictionary<string, object>(source.props);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }

		T Get<T>(string key) { object v; return props.TryGetValue(key, out v) && v is T ? (T)v : default(T); }

		public void SetColor(string propertyName, Color value) { props[propertyName] = value; }

		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }

		public void SetTexture(string propertyName, Texture value) { props[propertyName] = value; }

		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }

		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }

		public float GetFloat(string propertyName) { return Get<float>(propertyName); }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		bool instanced;

		public bool enabled = true;

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

		/// <summary>Like Unity, the first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!instanced) { m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null); instanced = true; }
				return m_Material;
			}
			set { m_Material = value; instanced = true; }
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		/// <summary>The first enabled camera tagged "MainCamera", as Unity finds it.</summary>
		public static Camera main
		{
			get
			{
				return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public int pixelWidth { get { return Screen.width; } }

		public int pixelHeight { get { return Screen.height; } }

		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// Half the view size at distance 1 (perspective) or in world units (orthographic).
		Vector2 HalfView { get { float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0); return new Vector2(h * aspect, h); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector2 half = HalfView;
			float x = (2f * position.x / pixelWidth - 1f) * half.x, y = (2f * position.y / pixelHeight - 1f) * half.y;
			Quaternion rot = transform.rotation;
			if (orthographic) return new Ray(transform.position + rot * new Vector3(x, y, nearClipPlane), rot * Vector3.forward);
			Vector3 dir = rot * new Vector3(x, y, 1f);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView;
			float d = orthographic || local.z == 0f ? 1f : local.z;
			return new Vector3((local.x / d / half.x + 1f) * 0.5f * pixelWidth, (local.y / d / half.y + 1f) * 0.5f * pixelHeight, local.z);
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Material skybox;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	/// <summary>The immediate-mode GUI draws nothing here, so no button is ever clicked.</summary>
	public static class GUILayout
	{
		public static void Label(string text) { }

		public static bool Button(string text) { return false; }

		public static void BeginHorizontal() { }

		public static void EndHorizontal() { }
	}
}
