// Stand-in for Unity's physics components: plain state, no solver, no collision detection.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration }
	public enum RigidbodyInterpolation { None, Interpolate }
	public enum ConfigurableJointMotion { Locked, Free }

	// FreezeAll is Unity's value: the three position bits and the three rotation bits.
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;

		public Vector3 position { get { return transform.position; } }
		public Quaternion rotation { get { return transform.rotation; } }
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			velocity += (mode == ForceMode.Force ? force / mass : force) * Time.fixedDeltaTime;
		}

		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }

		// The engine calls this each fixed step: a non-kinematic body moves by its velocity on unfrozen axes.
		internal void FixedStep(float dt)
		{
			if (isKinematic) return;
			Vector3 d = velocity * dt;
			d = new Vector3((constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : d.x,
				(constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : d.y,
				(constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : d.z);
			transform.position = transform.position + d;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider { }

	public struct WheelFrictionCurve { public float stiffness; }

	public class WheelCollider : Collider
	{
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };
	}

	// Built by the host and passed to OnCollisionEnter.
	public class Collision
	{
		public GameObject gameObject { get; set; }
		public Vector3 relativeVelocity { get; set; }
	}

	// Only assigned by src; no member of it is read.
	public struct JointDrive { }

	// Plain fields; a joint never breaks by itself.
	public class ConfigurableJoint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
		public bool enableCollision;
		public bool swapBodies;
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
		public JointDrive xDrive, yDrive, zDrive, angularXDrive, angularYZDrive;
	}
}
