// Stand-in for the Unity engine: Collision2D and ContactPoint2D, the data a collision message carries; nothing here detects a collision, so a test builds one and sends it.
namespace UnityEngine
{
	/// <summary>What a script's OnCollision*2D receives. Seen from the receiver: collider is the other object's, otherCollider the receiver's own.</summary>
	public class Collision2D
	{
		Rigidbody2D m_Rigidbody, m_OtherRigidbody;
		ContactPoint2D[] m_Contacts = new ContactPoint2D[0];

		public Collision2D() { }
		public Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity = default(Vector2), params ContactPoint2D[] contacts)
		{
			this.collider = collider; this.otherCollider = otherCollider; this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		/// <summary>The incoming (other) object's collider.</summary>
		public Collider2D collider { get; set; }
		/// <summary>The receiving object's own collider.</summary>
		public Collider2D otherCollider { get; set; }
		/// <summary>The incoming collider's body, unless set.</summary>
		public Rigidbody2D rigidbody { get { return m_Rigidbody ?? (collider != null ? collider.attachedRigidbody : null); } set { m_Rigidbody = value; } }
		public Rigidbody2D otherRigidbody { get { return m_OtherRigidbody ?? (otherCollider != null ? otherCollider.attachedRigidbody : null); } set { m_OtherRigidbody = value; } }
		/// <summary>The incoming object: its body's GameObject, else its collider's.</summary>
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
		public Vector2 relativeVelocity { get; set; }
		public bool enabled { get; set; } = true;
		public ContactPoint2D[] contacts { get { return m_Contacts; } set { m_Contacts = value ?? new ContactPoint2D[0]; } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public Collider2D collider { get; set; }
		public Collider2D otherCollider { get; set; }
		public Rigidbody2D rigidbody { get; set; }
		public Rigidbody2D otherRigidbody { get; set; }
		public Vector2 relativeVelocity { get; set; }
		public bool enabled { get; set; }
	}
}
