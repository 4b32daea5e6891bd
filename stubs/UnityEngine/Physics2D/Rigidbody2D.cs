// Stand-in for the Unity engine: Rigidbody2D, a body that keeps its values; forces change its velocity at once and nothing moves it.
using System;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		float m_Mass = 1f;
		float m_Rotation;
		float? m_Inertia;
		Vector2? m_CenterOfMass;
		RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
		RigidbodySleepMode2D m_SleepMode = RigidbodySleepMode2D.StartAwake;
		[NonSerialized] bool? m_Sleeping;

		public Vector2 velocity { get; set; }
		/// <summary>Degrees per second, counter-clockwise positive.</summary>
		public float angularVelocity { get; set; }
		public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 0.0001f); } }
		public float gravityScale { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool simulated { get; set; } = true;
		public RigidbodyConstraints2D constraints { get; set; }
		public RigidbodyInterpolation2D interpolation { get; set; }
		public CollisionDetectionMode2D collisionDetectionMode { get; set; }

		public RigidbodyType2D bodyType
		{
			get { return m_BodyType; }
			set
			{
				m_BodyType = value;
				if (value == RigidbodyType2D.Static) { velocity = Vector2.zero; angularVelocity = 0f; }
			}
		}
		/// <summary>The older switch between Dynamic (false) and Kinematic (true).</summary>
		public bool isKinematic
		{
			get { return m_BodyType == RigidbodyType2D.Kinematic; }
			set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		}
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
			set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
		}

		/// <summary>The transform's world position in the XY plane.</summary>
		public Vector2 position
		{
			get { return transform.position; }
			set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
		}
		/// <summary>Degrees about Z. Reads the transform; a value written is returned unwrapped (e.g. 720) while the transform still matches it.</summary>
		public float rotation
		{
			get
			{
				float z = transform.eulerAngles.z;
				return Mathf.Abs(Mathf.DeltaAngle(z, m_Rotation)) < 0.001f ? m_Rotation : z;
			}
			set
			{
				m_Rotation = value;
				Vector3 e = transform.eulerAngles;
				transform.rotation = Quaternion.Euler(e.x, e.y, value);
			}
		}

		/// <summary>Local to the body; from the colliders' areas unless set.</summary>
		public Vector2 centerOfMass
		{
			get { return m_CenterOfMass ?? ShapeMass(out _); }
			set { m_CenterOfMass = value; }
		}
		public Vector2 worldCenterOfMass { get { return GetRelativePoint(centerOfMass); } }
		/// <summary>About the centre of mass; from the colliders' shapes and the mass unless set. A body without colliders counts as one of unit radius of gyration (inertia = mass).</summary>
		public float inertia
		{
			get { if (m_Inertia.HasValue) return m_Inertia.Value; ShapeMass(out float i); return i; }
			set { m_Inertia = Mathf.Max(value, 0f); }
		}

		bool Dynamic { get { return m_BodyType == RigidbodyType2D.Dynamic && simulated; } }

		/// <summary>Force mode changes velocity by force * fixedDeltaTime / mass, Impulse mode by impulse / mass, as one step of the engine's integration would. Only dynamic bodies respond.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!Dynamic) return;
			Vector2 dv = force * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / m_Mass;
			if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) dv.x = 0f;
			if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) dv.y = 0f;
			velocity += dv;
			if (dv != Vector2.zero) WakeUp();
		}
		/// <summary>Changes angularVelocity (degrees per second) by torque * fixedDeltaTime / inertia (Force) or impulse / inertia (Impulse).</summary>
		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!Dynamic || freezeRotation) return;
			float i = inertia;
			if (i <= 0f) return;
			float dw = torque * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / i * Mathf.Rad2Deg;
			angularVelocity += dw;
			if (dw != 0f) WakeUp();
		}


		/// <summary>Puts the body to sleep, which stops it as the engine does.</summary>
		public void Sleep() { m_Sleeping = true; velocity = Vector2.zero; angularVelocity = 0f; }
		public void WakeUp() { m_Sleeping = false; }

		/// <summary>A world point in the body's space (position and rotation, no scale), and back.</summary>
		internal Vector2 GetPoint(Vector2 point) { return Rotate(point - position, -rotation); }
		internal Vector2 GetRelativePoint(Vector2 relativePoint) { return position + Rotate(relativePoint, rotation); }

		static Vector2 Rotate(Vector2 v, float degrees)
		{
			float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
		}

		/// <summary>The centre of mass (body space) and inertia about it, from the attached colliders, the mass shared by area.</summary>
		Vector2 ShapeMass(out float inertia)
		{
			float area = 0f;
			Vector2 moment = Vector2.zero;
			var shapes = new System.Collections.Generic.List<(float a, Vector2 c, float j)>();
			foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>(true))
			{
				if (col.attachedRigidbody != this || col.isTrigger) continue;
				col.MassShape(out float a, out Vector2 c, out float j);
				c = GetPoint(col.transform.TransformPoint(c));
				shapes.Add((a, c, j));
				area += a;
				moment += c * a;
			}
			if (area <= 0f) { inertia = m_Mass; return Vector2.zero; }
			Vector2 com = moment / area;
			inertia = 0f;
			foreach (var s in shapes) inertia += m_Mass * s.a / area * (s.j + (s.c - com).sqrMagnitude);
			return com;
		}
	}
}
