// Stand-in for Unity's engine API (UnityEngine): colliders, rays and physics queries. There is no
// physics world here, so a ray hits nothing; colliders keep their shape for the scripts that read it.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// The world box around the collider.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale))); }
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	/// With no mesh assets to read, its box is the object's point.
	public sealed class MeshCollider : Collider
	{
		public bool convex { get; set; }
	}

	public struct Ray
	{
		Vector3 m_origin;
		Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }

		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
		public override string ToString() { return "Origin: " + m_origin + ", Dir: " + m_direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int m_mask;

		public int value { get { return m_mask; } set { m_mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_mask = mask }; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		/// No colliders are hit (there is no physics world).
		public static bool Raycast(Ray ray, out RaycastHit hit_info, float max_distance, int layer_mask)
		{
			hit_info = default(RaycastHit);
			return false;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit_info, float max_distance) { return Raycast(ray, out hit_info, max_distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit_info) { return Raycast(ray, out hit_info, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float max_distance, int layer_mask) { return Raycast(ray, out RaycastHit hit, max_distance, layer_mask); }
		public static bool Raycast(Ray ray) { return Raycast(ray, out RaycastHit hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float max_distance, int layer_mask) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
	}
}
