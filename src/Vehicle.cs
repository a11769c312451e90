/*
 * A vehicle gathers its VehiclePart children in Start and links them to itself through Init.
 * Nothing moves until AddForce, which unfreezes every part, starts a fading push and gives each
 * wheel a motor. From then on, FixedUpdate pushes _MoveBody each physics step, but only while
 * every torqued wheel is intact or _isUseMoveForce is set. Update feeds the engine audio from a
 * wheel's horizontal speed, or from _MoveBody's speed once all torqued wheels are broken.
 * FixedUpdate also records the top horizontal speed for a Velocity mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : MonoBehaviour
{
	/// <summary>
	/// PushForceecec allows one push at a time; _PushForce clears it when done. The push started by
	/// AddForce is not tracked here.
	/// </summary>
	public void PushForce()
	{
		if (this.PushForceecec == null)
		{
			this.PushForceecec = base.StartCoroutine(this._PushForce((Vector3)this._MoveForce, 10));
		}
	}

	private void Start()
	{
		foreach (VehiclePart vehiclePart in base.GetComponentsInChildren<VehiclePart>())
		{
			this._AllPart.Add(vehiclePart);
			vehiclePart.Init(this);
		}
	}

	private void Update()
	{
		// The value applied here was computed on the previous frame, so the audio lags by one
		// frame.
		if (this._engineAudio != null && Func._instance.Sound != -1f && this._IsStart && !GamePlayCTL._instance._IsAnimMainMenuIsPlay)
		{
			this._engineAudio.Value = this._engineAudioSound;
			// _engineBroken starts true each pass and any intact torqued wheel clears it; once it
			// stays true, this branch no longer runs.
			if (!this._engineBroken && this._torquedWheels.Count != 0)
			{
				this._engineBroken = true;
				this._notBrokentorquedWheels.Clear();
				foreach (VehicalWheel vehicalWheel in this._torquedWheels)
				{
					if (!vehicalWheel._IsBroken)
					{
						this._notBrokentorquedWheels.Add(vehicalWheel);
						this._engineBroken = false;
					}
				}
				if (this._engineBroken)
				{
					this._engineAudioSound = -1f;
				}
				else
				{
					// Sorted ascending by motor target, so the first wheel has the lowest (most
					// negative) target velocity.
					this._notBrokentorquedWheels.Sort(delegate(VehicalWheel wheel1, VehicalWheel wheel2)
					{
						var targetVelocity = wheel1._hingeJoint.motor.targetVelocity;
						return targetVelocity.CompareTo(wheel2._hingeJoint.motor.targetVelocity);
					});
					VehicalWheel vehicalWheel2 = this._notBrokentorquedWheels[0];
					this._engineAudioSound = vehicalWheel2._rigidbody.velocity.x;
				}
			}
			else if (this._isUseMoveBodyEngine)
			{
				this._engineAudioSound = this._MoveBody.velocity.x;
			}
		}
	}

	/// <summary>
	/// True only when no torqued wheel is broken; an empty list gives 0 == 0, true.
	/// </summary>
	private bool CheckHaveWheel()
	{
		int num = 0;
		foreach (VehicalWheel vehicalWheel in this._torquedWheels)
		{
			if (!vehicalWheel._IsBroken)
			{
				num++;
			}
		}
		return num == this._torquedWheels.Count;
	}

	private void FixedUpdate()
	{
		if (this._MoveBody != null && this._IsStart && (this._isUseMoveForce || this.CheckHaveWheel()))
		{
			this._MoveBody.AddRelativeForce(this._MoveForce * this._amount);
		}
		// Keeps the highest horizontal speed seen, truncated to an int.
		if (this._MoveBody != null && !GamePlayCTL._instance._IsAnimMainMenuIsPlay && MissionSet._instance._MissionType == GoalType.Velocity && GamePlayCTL._instance._VehicleMisison < this._MoveBody.velocity.x)
		{
			GamePlayCTL._instance._VehicleMisison = (int)this._MoveBody.velocity.x;
		}
	}

	/// <summary>
	/// Torque lerps from 25% to 100% of _MaxTorque by amount (clamped to 0–1), then varies by ±10%
	/// per wheel: amount 0.5 and _MaxTorque 100 give 62.5 before the random factor.
	/// </summary>
	public void AddForce(float amount)
	{
		this._IsStart = true;
		this._amount = amount;
		foreach (VehiclePart vehiclePart in this._AllPart)
		{
			vehiclePart._rigidbody.isKinematic = false;
		}
		if (this._pushBody != null)
		{
			base.StartCoroutine(this._PushForce(this._PushBodyForce * this._amount, 10));
		}
		foreach (VehicalWheel vehicalWheel in base.GetComponentsInChildren<VehicalWheel>())
		{
			this._torquedWheels.Add(vehicalWheel);
			vehicalWheel.SetMotor(UnityEngine.Random.Range(0.9f, 1.1f) * Mathf.Lerp(this._MaxTorque * 0.25f, this._MaxTorque, amount), this._Speed);
		}
	}

	/// <summary>
	/// Force fades linearly, one step per physics update; with 10 frames the scale runs 1.0, 0.9 …
	/// 0.1 and never reaches zero.
	/// </summary>
	private IEnumerator _PushForce(Vector3 force, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			this._pushBody.AddForce(force * Mathf.Lerp(1f, 0f, (float)i / (float)frames));
			yield return new WaitForFixedUpdate();
		}
		this.PushForceecec = null;
		yield break;
	}

	public int ID;

	[SerializeField]
	public Rigidbody _pushBody;

	[SerializeField]
	private Vector2 _PushBodyForce;

	[SerializeField]
	private Rigidbody _MoveBody;

	[SerializeField]
	private Vector2 _MoveForce;

	[SerializeField]
	private float _Speed;

	[SerializeField]
	private float _MaxTorque;

	public float StickPoseStrength;

	private float _amount;

	/// <summary>
	/// Incremented by each VehiclePart whose joint breaks.
	/// </summary>
	public int _TotalBreak;

	[SerializeField]
	private EngineAudio _engineAudio;

	[SerializeField]
	private float _engineAudioSound;

	[SerializeField]
	private bool _isUseMoveBodyEngine;

	private bool _IsStart;

	private bool _engineBroken;

	[SerializeField]
	private List<VehiclePart> _AllPart = new List<VehiclePart>();

	public bool _IsUseHolderFoot;

	[SerializeField]
	private bool _isUseMoveForce;

	private List<VehicalWheel> _notBrokentorquedWheels = new List<VehicalWheel>();

	private List<VehicalWheel> _torquedWheels = new List<VehicalWheel>();

	public string _CrashParticleName = "Crash";

	private Coroutine PushForceecec;
}
