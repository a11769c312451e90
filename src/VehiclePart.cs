/*
 * A breakable vehicle piece: Vehicle.Start links it through Init, Start applies an optional center
 * of mass, and OnJointBreak scores the break, counts it on the vehicle, emits crash particles and
 * moves the object to layer 15. OnJointBreak needs both _vehicle and _rigidbody set.
 */
using UnityEngine;

public class VehiclePart : GroundCheck
{
	protected void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		this._rigidbody = base.GetComponent<Rigidbody>();
		HingeJoint hingeJoint = base.GetComponent<HingeJoint>();
		if (this._centerMass != null)
		{
			// Uses the marker's localPosition as the body's local center of mass.
			this._rigidbody.centerOfMass = this._centerMass.transform.localPosition;
		}
	}

	public void Init(Vehicle vehicle)
	{
		this._vehicle = vehicle;
	}

	protected void OnJointBreak(float breakForce)
	{
		this._IsBroken = true;
		// (breakForce / 1e7 − 110) clamped at zero, doubled, plus a quarter of the mass: 1.2e9 and
		// mass 4 give 20 + 1 = 21, scored as 2100.
		float num = Mathf.Clamp(breakForce / 1E+07f - 110f, 0f, 3.40282347E+38f) * 2f + this._rigidbody.mass * 0.25f;
		GamePlayCTL._instance.AddScore(Mathf.RoundToInt(num * 100f), ScoreEnum.VehicleBreak);
		this._vehicle._TotalBreak++;
		Vector3 position = base.transform.position + this._BreakPosition;
		ParticleElement particleElement = ParticlesManager.Get(this._vehicle._CrashParticleName);
		if (particleElement != null)
		{
			particleElement.Emit(position, 0f, num);
		}
		// Only the object and its direct children change layer; deeper descendants keep theirs.
		base.gameObject.layer = 15;
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.layer = 15;
		}
		if (!GamePlayCTL._instance._IsAnimMainMenuIsPlay)
		{
			this._AudioCrash.Play(this._AudioCrash._AudioClip, 1f);
		}
	}

	public Rigidbody _rigidbody;

	public Vehicle _vehicle;

	public bool _IsBroken;

	[SerializeField]
	private Transform _centerMass;

	[SerializeField]
	protected RandomAudio _AudioCrash;

	/// <summary>
	/// Offset added to the part's position where the crash particles appear.
	/// </summary>
	private Vector3 _BreakPosition;
}
