/*
 * One jointed body part of a stick figure turns collisions into damage, and damage into hit
 * sounds, a bone-break reveal, a color flash, blood particles and the _Hit event. Init must set
 * _stickMan before Start runs, because Start reads its break force and blood prefab; collisions
 * are ignored while it is null. When the hinge joint breaks, Unity destroys it, and FixedUpdate
 * sees the null joint, plays the tear blood once and raises Tear. The StartSpring overloads and
 * ClearSpring drive the joint spring, either directly or through a looping coroutine sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickManPart : GroundCheck
{
	/// <summary>
	/// Raised with the damage after DmgMultiplier rounding, only when the raw damage reached
	/// MinDmg.
	/// </summary>
	public event Action<StickManPart, int> _Hit;

	public event Action<StickManPart> Tear;

	public string Desc
	{
		get
		{
			return this._desc;
		}
	}

	private void Start()
	{
		this._thisSprite = base.GetComponent<SpriteRenderer>();
		this._ColorDefault = this._thisSprite.color;
		this._hingleJoint = base.GetComponent<HingeJoint>();
		if (this._hingleJoint != null)
		{
			this._Joint = this._hingleJoint.spring;
			this._IsHaveJoint = true;
			// Force and torque limits share one value, so whichever the joint exceeds first tears
			// the part off.
			this._hingleJoint.breakTorque = (this._hingleJoint.breakForce = this._stickMan._BreakForce);
		}
		this._rigi = base.GetComponent<Rigidbody>();
		this._tweenColor = base.GetComponent<TweenColor>();
		this._tweenAlphaBone = this._bone.GetComponent<TweenAlpha>();
		base.Awake();
		if (this._hingleJoint != null && this._stickMan._TearBloodPrefabs != null)
		{
			// Two blood emitters are made: one stays on this part and one on the connected body,
			// pointing 180 degrees apart; "Leg" swaps which one gets the extra 180.
			this._tearBlood = UnityEngine.Object.Instantiate<ParticleSystem>(this._stickMan._TearBloodPrefabs);
			this._tearBlood.name = "Tear Blood";
			this._tearBlood.transform.position = base.transform.position;
			if (this._desc == "Leg")
			{
				this._tearBlood.transform.Rotate(0f, 0f, base.transform.eulerAngles.z, Space.Self);
			}
			else
			{
				this._tearBlood.transform.Rotate(0f, 0f, 180f + base.transform.eulerAngles.z, Space.Self);
			}
			this._tearBlood.transform.SetParent(base.transform);
			this._tearBlood.loop = false;
			this._parentTearBlood = UnityEngine.Object.Instantiate<ParticleSystem>(this._stickMan._TearBloodPrefabs);
			this._parentTearBlood.name = base.name + " tear blood";
			this._parentTearBlood.transform.position = base.transform.position;
			if (this._desc == "Leg")
			{
				this._parentTearBlood.transform.Rotate(0f, 0f, 180f + base.transform.eulerAngles.z, Space.Self);
			}
			else
			{
				this._parentTearBlood.transform.Rotate(0f, 0f, base.transform.eulerAngles.z, Space.Self);
			}
			// Parenting to the connected body keeps this emitter at the stump after the torn part
			// flies off.
			this._parentTearBlood.transform.SetParent(this._hingleJoint.connectedBody.transform);
			this._parentTearBlood.loop = false;
		}
	}

	private void FixedUpdate()
	{
		// _IsHaveJoint tells a broken joint apart from a part that never had one, and _IsTeared
		// makes this run once.
		if (this._stickMan._IsStart && this._hingleJoint == null && !this._IsTeared && this._IsHaveJoint && this._tearBlood)
		{
			this._IsTeared = true;
			base.GetComponent<DontGoThroughThings>().enabled = false;
			base.transform.SetParent(this._stickMan.transform);
			if (this._stickMan._TearBloodPrefabs != null)
			{
				this.ShowTear();
				if (this.Tear != null)
				{
					this.Tear(this);
				}
			}
		}
	}

	/// <summary>
	/// Steps through the springs, holding each for the duration at the same index, then starts
	/// over, until the joint is gone.
	/// </summary>
	private IEnumerator SppringCoroutine(JointSpring[] spring, float[] springduration)
	{
		this._hingleJoint.useSpring = true;
		for (;;)
		{
			int i = 0;
			while (i < spring.Length)
			{
				if (this._hingleJoint == null)
				{
					yield break;
				}
				this._hingleJoint.spring = spring[i];
				yield return new WaitForSeconds(springduration[i]);
				i++;
			}
		}
	}

	/// <summary>
	/// StopAllCoroutines ends any spring sequence, then the spring captured in Start is restored;
	/// useSpring is left as it was.
	/// </summary>
	public void ClearSpring()
	{
		if (this._hingleJoint != null)
		{
			base.StopAllCoroutines();
			this._hingleJoint.spring = this._Joint;
		}
	}

	/// <summary>
	/// Targets the joint's current angle, so the spring holds the limb in its present pose.
	/// </summary>
	public void StartSpring(float springForce, float damper = 0f)
	{
		if (this._hingleJoint != null)
		{
			base.StopAllCoroutines();
			this._hingleJoint.useSpring = true;
			this._hingleJoint.spring = new JointSpring
			{
				spring = springForce,
				damper = damper,
				targetPosition = this._hingleJoint.angle
			};
		}
	}

	/// <summary>
	/// Arrays of unequal length are ignored, since the coroutine indexes both with the same
	/// counter.
	/// </summary>
	public void StartSpring(JointSpring[] spring, float[] springduration)
	{
		if (this._hingleJoint == null)
		{
			return;
		}
		if (this._hingleJoint != null)
		{
			if (spring.Length != springduration.Length)
			{
				return;
			}
			base.StartCoroutine(this.SppringCoroutine(spring, springduration));
		}
	}

	/// <summary>
	/// Does not stop a running sequence, which overwrites this spring at its next step.
	/// </summary>
	public void StartSpring(JointSpring jointSpring)
	{
		if (this._hingleJoint == null)
		{
			return;
		}
		this._hingleJoint.useSpring = true;
		this._hingleJoint.spring = jointSpring;
	}

	public void Init(StickMan stickMan)
	{
		this._stickMan = stickMan;
	}

	private void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
		if (this._stickMan != null)
		{
			// Impact speed times 1.5, truncated: a relative speed of 10 gives 15 damage.
			int num = (int)(collision.relativeVelocity.magnitude * 1.5f);
			Vector3[] array = new Vector3[collision.contacts.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = collision.contacts[i].point;
			}
			this._TakeDamage(num, array, 1f);
		}
	}

	/// <summary>
	/// Parts already listed in TearedParts take no damage. Sound volume and the break check use the
	/// raw dmg, while the blood threshold, blood amount and _Hit use dmg after DmgMultiplier.
	/// </summary>
	public void _TakeDamage(int dmg, Vector3[] Position, float bloodAmount = 1f)
	{
		if (this._stickMan != null && !this._stickMan.TearedParts.Contains(base.name))
		{
			// Hit volume: dmg 15 with BreakDmg 50 gives 0.18, above the 0.1 cutoff, so the sound
			// plays.
			float num = (float)dmg * 0.6f / this._stickMan.BreakDmg;
			if (num > 0.1f && !GamePlayCTL._instance._IsAnimMainMenuIsPlay)
			{
				this._SoundBodyHit.Play(this._stickMan._SoundBodyHit, num);
			}
			if (dmg > this._stickMan.BreakDmg && !this._stickMan.TearedParts.Contains(base.name))
			{
				float num2 = (float)dmg * 0.4f / this._stickMan.BreakDmg;
				if (!GamePlayCTL._instance._IsAnimMainMenuIsPlay)
				{
					this._SoundBoneBreak.Play(this._stickMan._SoundBoneBreak, num2);
				}
				// Shows the bone sprite and restarts its alpha tween over BreakTweenTime.
				this._bone.gameObject.SetActive(true);
				this._tweenAlphaBone.duration = this._stickMan.BreakTweenTime;
				this._tweenAlphaBone.ResetToBeginning();
				this._tweenAlphaBone.enabled = true;
				if (base.name == "head")
				{
					this._stickMan.StopScream();
				}
				// Counts toward a Bones mission only when this part's Desc matches the mission's
				// part.
				if (MissionSet._instance._MissionType == GoalType.Bones && Func._instance.PartBreakBoneMission == this.Desc && !GamePlayCTL._instance._IsAnimMainMenuIsPlay)
				{
					Func._instance.MissionSaveCurrentCount++;
				}
			}
			if (dmg >= this._stickMan.MinDmg)
			{
				this._tweenColor.from = this._stickMan._ColorTakeDmg;
				this._tweenColor.to = this._ColorDefault;
				this._tweenColor.duration = this._stickMan.HitTweenTime;
				this._tweenColor.PlayForward();
				this._tweenColor.ResetToBeginning();
				foreach (TweenColor tweenColor in this._ListTweenColor)
				{
					tweenColor.from = this._stickMan._ColorTakeDmg;
					tweenColor.to = this._ColorDefault;
					tweenColor.duration = this._stickMan.HitTweenTime;
					tweenColor.PlayForward();
					tweenColor.ResetToBeginning();
				}
				// Example: dmg 20 with DmgMultiplier 1.5 becomes 30.
				dmg = Mathf.RoundToInt((float)dmg * this.DmgMultiplier);
				if (dmg > this._stickMan.MinDmg)
				{
					ParticleElement particleElement = ParticlesManager.Get(this._stickMan.BloodNameParticle);
					if (particleElement != null)
					{
						// With BloodStrenght 100, bloodAmount 1, dmg 30 and multiplier 1.5: 100 ×
						// 30 × 2.5 / 10000 = 0.75 per contact point.
						float num3 = this._stickMan.BloodStrenght * bloodAmount * (float)dmg * (1f + this.DmgMultiplier * 1f) / 10000f;
						for (int i = 0; i < Position.Length; i++)
						{
							particleElement.Emit(Position[i], 0f, num3);
						}
					}
				}
				if (this._Hit != null)
				{
					this._Hit(this, dmg);
				}
			}
		}
	}

	private void ShowTear()
	{
		this._tearBlood.Play();
		this._parentTearBlood.Play();
		ParticleElement particleElement = ParticlesManager.Get("Blood");
		if (particleElement != null)
		{
			particleElement.Emit(base.transform.position, 0f, 0.5f);
		}
	}

	private SpriteRenderer _thisSprite;

	private Color _ColorDefault;

	private HingeJoint _hingleJoint;

	/// <summary>
	/// Spring read from the joint at Start, restored by ClearSpring.
	/// </summary>
	private JointSpring _Joint;

	public Rigidbody _rigi;

	[HideInInspector]
	public StickMan _stickMan;

	private bool _IsTeared;

	/// <summary>
	/// Set when a hinge joint existed at Start; a later null joint then means it broke.
	/// </summary>
	private bool _IsHaveJoint;

	private TweenColor _tweenColor;

	[SerializeField]
	private SpriteRenderer _bone;

	private TweenAlpha _tweenAlphaBone;

	public float DmgMultiplier;

	[SerializeField]
	private List<TweenColor> _ListTweenColor;

	[SerializeField]
	private RandomAudio _SoundBodyHit;

	[SerializeField]
	private RandomAudio _SoundBoneBreak;

	/// <summary>
	/// "Leg" flips the tear blood directions; also compared with the Bones mission part.
	/// </summary>
	[SerializeField]
	private string _desc;

	private ParticleSystem _tearBlood;

	private ParticleSystem _parentTearBlood;
}
