/*
 * A vehicle wheel whose hinge motor is driven only when _Torque is above zero, and which throws
 * dust while it spins against Ground. Start calls base.Awake and fetches the joint, body and
 * sphere collider that SetMotor and OnCollisionStay use.
 */
using System;
using UnityEngine;

public class VehicalWheel : VehiclePart
{
	public float AngularSpeed
	{
		get
		{
			return this._rigidbody.angularVelocity.z;
		}
	}

	private void Start()
	{
		base.Awake();
		this._hingeJoint = base.GetComponent<HingeJoint>();
		this._rigidbody = base.GetComponent<Rigidbody>();
		this._sphereCollider = base.GetComponent<SphereCollider>();
	}

	/// <summary>
	/// Force scales torque by _Torque (0 to 1); target velocity is -speed × 60, so speed 10 asks
	/// for -600. Wheels with _Torque 0 keep no motor.
	/// </summary>
	public void SetMotor(float torque, float speed)
	{
		if (this._Torque > 0f)
		{
			this._hingeJoint.useMotor = true;
			this._hingeJoint.motor = new JointMotor
			{
				force = torque * this._Torque,
				targetVelocity = -speed * 60f,
				freeSpin = true
			};
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		if (this._Torque > 0f && collision.contacts.Length != 0 && Time.timeScale > 0f)
		{
			// Linear speed over rim speed: 5 m/s on a 1-radius wheel turning 10 rad/s gives 0.5.
			// Values at or below 1 mean the wheel turns at least as fast as it rolls.
			float num = this._rigidbody.velocity.magnitude / Mathf.Abs(this._rigidbody.angularVelocity.z * this._sphereCollider.radius);
			if (num <= 1f)
			{
				Ground component = collision.gameObject.GetComponent<Ground>();
				if (component != null)
				{
					ParticleElement particleElement = ParticlesManager.Get(this._particleName);
					if (particleElement != null)
					{
						int num2 = (int)collision.relativeVelocity.magnitude;
						// Dust grows with impact speed, mass and slip: relative speed 6, mass 4
						// and ratio 0.5 give (6 + 4) × 0.5 / 20 = 0.25.
						float force = ((float)num2 + this._rigidbody.mass) * (1f - num) / 20f;
						particleElement.Emit(collision.contacts[0].point, 0f, force);
					}
				}
			}
		}
	}

	/// <summary>
	/// Forwards to VehiclePart so the wheel is marked broken and scored.
	/// </summary>
	private void OnJointBreak(float breakForce)
	{
		base.OnJointBreak(breakForce);
	}

	[Range(0f, 1f)]
	[SerializeField]
	private float _Torque;

	public HingeJoint _hingeJoint;

	private SphereCollider _sphereCollider;

	[SerializeField]
	private string _particleName = "wheeldust";
}
