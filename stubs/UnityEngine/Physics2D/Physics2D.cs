// Stand-in for the Unity engine: Physics2D's settings and queries (nothing to hit: no query finds a collider), RaycastHit2D and LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<(Collider2D, Collider2D)> s_Ignored = new HashSet<(Collider2D, Collider2D)>();

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool queriesHitTriggers { get; set; } = true;

		internal static void Reset() { gravity = new Vector2(0f, -9.81f); queriesHitTriggers = true; s_Ignored.Clear(); }

		/// <summary>Remembers that the two colliders should not collide (nothing collides here anyway).</summary>
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null)) return;
			if (ignore) { s_Ignored.Add((collider1, collider2)); s_Ignored.Add((collider2, collider1)); }
			else { s_Ignored.Remove((collider1, collider2)); s_Ignored.Remove((collider2, collider1)); }
		}

		/// <summary>No hit: the returned hit has no collider and converts to false.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return default(RaycastHit2D); }
		/// <summary>Empty: no collider is found here.</summary>
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
		/// <summary>Empty: no collider is found here.</summary>
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody2D rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	/// <summary>A set of layers as a bit mask. The layer names are the engine's built-in ones plus a fixed table for the names the game's scripts ask for.</summary>
	[System.Serializable]
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];
		static LayerMask()
		{
			string[] table = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
				"Cars", "Helmets", "FloatingVehicle", "Football", "BoosterLeft", "BoosterRight", "Asteroids", "Ufo",
				"Obstacle", "Vehicle", "Orb", "PowerUp", "SheepGround" };
			table.CopyTo(s_Names, 0);
		}

		[SerializeField] int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		/// <summary>The layer index of a name, -1 for a name with no layer.</summary>
		public static int NameToLayer(string layerName) { return layerName == null ? -1 : System.Array.IndexOf(s_Names, layerName); }
	}
}
