// Stand-in for the Unity engine: the 2D joints the scripts use, as settings holders (nothing is solved: no force acts, reaction forces are zero); angles and translations are read from the bodies' poses.
namespace UnityEngine
{
	[RequireComponent(typeof(Rigidbody2D))]
	public class Joint2D : Behaviour
	{
		public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }
		/// <summary>The other body; null joins this body to a fixed point in the world.</summary>
		public Rigidbody2D connectedBody { get; set; }
		public bool enableCollision { get; set; }

		internal float OwnRotation { get { Rigidbody2D rb = attachedRigidbody; return rb != null ? rb.rotation : transform.eulerAngles.z; } }
		internal float ConnectedRotation { get { return connectedBody != null ? connectedBody.rotation : 0f; } }
	}

	public class AnchoredJoint2D : Joint2D
	{
		/// <summary>In this body's local space.</summary>
		public Vector2 anchor { get; set; }
		/// <summary>In the connected body's local space, or world space without a connected body. Kept as set: with nothing simulated, auto-configuration does not rewrite it.</summary>
		public Vector2 connectedAnchor { get; set; }

		internal Vector2 WorldAnchor { get { return transform.TransformPoint(anchor); } }
		internal Vector2 WorldConnectedAnchor { get { return connectedBody != null ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor; } }
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		public bool useMotor { get; set; }
		public bool useLimits { get; set; }
		public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000f };
		public JointAngleLimits2D limits { get; set; } = new JointAngleLimits2D { max = 359f };
		public float referenceAngle { get; set; }
		/// <summary>Degrees: the connected body's rotation (0 for the world) less this body's, less referenceAngle.</summary>
		public float jointAngle { get { return ConnectedRotation - OwnRotation - referenceAngle; } }
		/// <summary>Degrees per second, the same way round as jointAngle.</summary>
		public float jointSpeed
		{
			get
			{
				Rigidbody2D own = attachedRigidbody;
				return (connectedBody != null ? connectedBody.angularVelocity : 0f) - (own != null ? own.angularVelocity : 0f);
			}
		}
		public JointLimitState2D limitState
		{
			get
			{
				if (!useLimits) return JointLimitState2D.Inactive;
				JointAngleLimits2D l = limits;
				if (Mathf.Approximately(l.min, l.max)) return JointLimitState2D.EqualLimits;
				float a = jointAngle;
				return a <= l.min ? JointLimitState2D.LowerLimit : a >= l.max ? JointLimitState2D.UpperLimit : JointLimitState2D.Inactive;
			}
		}
	}

	public sealed class WheelJoint2D : AnchoredJoint2D
	{
		public JointSuspension2D suspension { get; set; } = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };
		public bool useMotor { get; set; }
		public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000f };
		/// <summary>How far the connected anchor sits from the anchor along the suspension axis (suspension.angle in this body's space).</summary>
		public float jointTranslation
		{
			get
			{
				float a = (suspension.angle + OwnRotation) * Mathf.Deg2Rad;
				return Vector2.Dot(WorldConnectedAnchor - WorldAnchor, new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
			}
		}
	}

	public sealed class SpringJoint2D : AnchoredJoint2D
	{
		public float distance { get; set; } = 1f;
		public float dampingRatio { get; set; }
		public float frequency { get; set; } = 1f;
	}

	public sealed class SliderJoint2D : AnchoredJoint2D
	{
		public float angle { get; set; }
		public bool useLimits { get; set; }
		public JointTranslationLimits2D limits { get; set; }
		/// <summary>How far the connected anchor sits from the anchor along the slide axis (angle in this body's space).</summary>
		public float jointTranslation
		{
			get
			{
				float a = (angle + OwnRotation) * Mathf.Deg2Rad;
				return Vector2.Dot(WorldConnectedAnchor - WorldAnchor, new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
			}
		}
	}

	public sealed class TargetJoint2D : Joint2D
	{
		/// <summary>In this body's local space.</summary>
		public Vector2 anchor { get; set; }
		/// <summary>The world point the anchor is drawn to (nothing draws it here).</summary>
		public Vector2 target { get; set; }
	}

	[System.Serializable]
	public struct JointMotor2D
	{
		public float maxMotorTorque { get; set; }
	}

	[System.Serializable]
	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	[System.Serializable]
	public struct JointTranslationLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	[System.Serializable]
	public struct JointSuspension2D
	{
		public float dampingRatio { get; set; }
		public float frequency { get; set; }
		/// <summary>Degrees, in the joint's body space.</summary>
		public float angle { get; set; }
	}
}
