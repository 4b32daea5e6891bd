// Stand-in for the Unity engine: Collider2D and the shapes the scripts name, as shape data (bounds and point tests from transform and shape, no contacts).
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		/// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
		public Rigidbody2D attachedRigidbody { get { return gameObject != null ? gameObject.GetComponentInParent<Rigidbody2D>() : null; } }

		/// <summary>World axis-aligned box of the shape, z from the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Vector2[] corners = WorldOutline();
				if (corners.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Vector2 min = corners[0], max = corners[0];
				foreach (Vector2 p in corners) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
				return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, transform.position.z), max - min);
			}
		}

		/// <summary>Nothing touches here: no contacts are computed.</summary>
		public bool IsTouchingLayers(int layerMask = ~0) { return false; }

		internal Vector2 World(Vector2 local) { return transform.TransformPoint(local); }
		internal Vector2 Local(Vector2 world) { return transform.InverseTransformPoint(world); }
		internal virtual Vector2[] WorldOutline() { return new Vector2[0]; }
		internal virtual bool Contains(Vector2 local) { return false; }
		/// <summary>World area, local centroid and second moment per unit mass about the centroid (world units).</summary>
		internal virtual void MassShape(out float area, out Vector2 centroid, out float moment) { area = 0f; centroid = offset; moment = 0f; }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal override Vector2[] WorldOutline()
		{
			Vector2 c = World(offset);
			float r = WorldRadius;
			return new[] { c - new Vector2(r, r), c + new Vector2(r, r) };
		}
		internal override bool Contains(Vector2 local)
		{
			Vector2 c = World(offset), p = World(local);
			return (p - c).sqrMagnitude <= WorldRadius * WorldRadius;
		}
		internal override void MassShape(out float area, out Vector2 centroid, out float moment)
		{
			float r = WorldRadius;
			area = Mathf.PI * r * r; centroid = offset; moment = r * r * 0.5f;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override Vector2[] WorldOutline()
		{
			var w = new Vector2[points.Length];
			for (int i = 0; i < w.Length; i++) w[i] = World(points[i] + offset);
			return w;
		}
		internal override bool Contains(Vector2 local)
		{
			Vector2[] p = points;
			bool inside = false;
			for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
			{
				Vector2 a = p[i] + offset, b = p[j] + offset;
				if ((a.y > local.y) != (b.y > local.y) && local.x < (b.x - a.x) * (local.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
			}
			return inside;
		}
		internal override void MassShape(out float area, out Vector2 centroid, out float moment)
		{
			// Shoelace sums over the outline in world units, then the centroid back in local space.
			Vector2[] w = WorldOutline();
			float a2 = 0f, ixx = 0f; Vector2 c = Vector2.zero;
			Vector2 o = w.Length > 0 ? w[0] : Vector2.zero;
			for (int i = 0; i < w.Length; i++)
			{
				Vector2 p = w[i] - o, q = w[(i + 1) % w.Length] - o;
				float cross = p.x * q.y - p.y * q.x;
				a2 += cross;
				c += (p + q) * cross;
				ixx += cross * (Vector2.Dot(p, p) + Vector2.Dot(p, q) + Vector2.Dot(q, q));
			}
			area = Mathf.Abs(a2) * 0.5f;
			if (area <= 0f) { centroid = offset; moment = 0f; return; }
			Vector2 cw = c / (3f * a2);
			moment = Mathf.Abs(ixx / 12f) / area - cw.sqrMagnitude;
			centroid = Local(cw + o);
		}
	}

	public sealed class PhysicsMaterial2D : Object
	{
		public PhysicsMaterial2D() { }
		public PhysicsMaterial2D(string name) { this.name = name; }
	}
}
