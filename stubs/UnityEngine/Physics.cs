// Stand-in for the Unity engine's physics: colliders keep their values, and Physics.Raycast is a real ray test
// against the enabled box and sphere colliders of active objects (a bare Collider has no shape and is never hit),
// so it hits nothing unless a scene places such colliders. LayerMask holds the project's layer names.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along the ray to this collider, or null; the ray is given in this collider's local space.</summary>
		internal virtual float? Hit(Vector3 origin, Vector3 dir) { return null; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override float? Hit(Vector3 o, Vector3 d)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x - center.x, o.y - center.y, o.z - center.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2f, size.y / 2f, size.z / 2f };
			for (int i = 0; i < 3; i++)
			{
				if (ds[i] == 0f) { if (Math.Abs(os[i]) > hs[i]) return null; continue; }
				float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
			}
			if (near > far || far < 0f) return null;
			return Math.Max(near, 0f);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override float? Hit(Vector3 o, Vector3 d)
		{
			Vector3 m = o - center;
			float b = Vector3.Dot(m, d) / d.sqrMagnitude, c = (m.sqrMagnitude - radius * radius) / d.sqrMagnitude;
			if (b * b < c) return null;
			float s = (float)Math.Sqrt(b * b - c);
			return -b + s < 0f ? (float?)null : Math.Max(-b - s, 0f);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool any = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// In the collider's local space a world distance t is the local ray parameter t (the direction is not renormalised).
				Vector3 o = c.transform.InverseTransformPoint(origin), d = c.transform.InverseTransformPoint(origin + dir) - o;
				float? t = c.Hit(o, d);
				if (t == null || t.Value > maxDistance || any && t.Value >= hitInfo.distance) continue;
				hitInfo = new RaycastHit { collider = c, distance = t.Value, point = origin + dir * t.Value };
				any = true;
			}
			return any;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }

		/// <summary>Stand-in only: names a user layer (8..31), as the project's tag manager does; the host sets these.</summary>
		public static void SetLayerName(int layer, string name) { names[layer] = name; }

		/// <summary>-1 for a name that no layer has, like Unity.</summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}
