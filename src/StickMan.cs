/*
 * Drives a physics ragdoll built from StickManPart children. Awake indexes the parts by name and
 * subscribes to their hit and tear events. _AddArowForce then starts a run: it turns off the
 * Animator, makes the bodies dynamic, welds the hands (and optionally the feet) to nearby
 * VehiclePart bodies with FixedJoints, and applies an impulse at the arrow tip. From then on
 * FixedUpdate reads the spine1 body to track rest and airborne state, award air and flip score,
 * notice leaving the vehicle and pick one of four spring poses through SetAnim. Part hits and
 * tears feed scores, slow motion and sounds into GamePlayCTL._instance, while Eject, head hits and
 * airborne time release the joints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickMan : MonoBehaviour
{
    [Space(30f), Header("Bone and Dmg and Particle")]
    public Color _ColorTakeDmg;

    /// <summary>
    /// Scaled damage a hit must exceed before PartOnHit may play the ouch sound; it also sets the
    /// loudness scale there.
    /// </summary>
    public int MinDmg;
    /// <summary>
    /// Scaled damage a hit must exceed to count as a bone break, which adds to _TotalBoneBreak,
    /// adds BoneBreak score and may trigger slow motion.
    /// </summary>
    public int BreakDmg;
    public float HitTweenTime;
    public float BreakTweenTime;
    public int ID = 1;
    public string BloodNameParticle = "Blood";
    public float BloodStrenght = 1f;

    [Space(30f), Header("MaxMinForce")]
    // strenth of projectile
    private int _MaxForce = 500;

    /// <summary>
    /// _MinForce and _MaxForce bound the launch impulse; _AddArowForce interpolates between them
    /// with its amount argument.
    /// </summary>
    private int _MinForce = 100;

    /// <summary>
    /// Every StickManPart under this object, keyed by GameObject name; filled once in Awake, and
    /// lookups such as "spine1" or "head" throw if that name is absent.
    /// </summary>
    private readonly Dictionary<string, StickManPart> _AllStickPart = new Dictionary<string, StickManPart>();
    /// <summary>
    /// Records each part name the first time it is hit while running; the int value is always 0,
    /// only the key matters, so "head" here means the head has been hit at all.
    /// </summary>
    private Dictionary<string, int> _BrokenBones = new Dictionary<string, int>();
    /// <summary>
    /// FixedJoints welding the hands to the vehicle. Entries are never removed, so destroyed or
    /// physics-broken joints stay in the list and test as null.
    /// </summary>
    private List<Joint> _HolderJoint = new List<Joint>();
    /// <summary>
    /// FixedJoints welding the feet to the vehicle, created only when _IsUseHolderFoot is set.
    /// </summary>
    private List<Joint> _HolderJoinFoot = new List<Joint>();
    /// <summary>
    /// Names of torn-off parts in tear order; its Count also scales the dismember score in
    /// PartOnTear.
    /// </summary>
    public List<string> TearedParts = new List<string>();
    public float _BreakForce = 30000;

    /// <summary>
    /// Compared against each part's Desc, not its name, to decide whether a bone break triggers
    /// slow motion.
    /// </summary>
    public string[] BonesToSlowmo = new string[] { "Head", "Spine" };
    public Transform _TargetFollowCam;
    /// <summary>
    /// Points near the hands, probed with a 0.15 radius in SetHolder; the joint goes on each
    /// point's parent body.
    /// </summary>
    [SerializeField]
    private List<Transform> _Holder;
    [SerializeField]
    private List<Transform> _HolderFoot;

    /// <summary>
    /// True while at least one hand joint was created and still exists; set in SetHolder, cleared
    /// in Update once every hand joint is gone.
    /// </summary>
    private bool _IsHolderVehicle;
    public bool _IsUseHolderFoot;

    /// <summary>
    /// Arrow tip; its distance from _ArrowStart gives both the direction and the size of the launch
    /// impulse.
    /// </summary>
    [SerializeField]
    private GameObject _ArrowEnd;

    [SerializeField]
    private GameObject _ArrowStart;

    [SerializeField]
    private Animator _Animator;

    public ParticleSystem _TearBloodPrefabs;

    /// <summary>
    /// Set by _AddArowForce; FixedUpdate logic and hit handling stay inactive until then.
    /// </summary>
    [HideInInspector]
    public bool _IsStart;

    private bool _IsGround;
    /// <summary>
    /// Latches true the first step no vehicle collider is found within 2.4 of spine1; nothing here
    /// resets it, so vehicle detection stops for the rest of the run.
    /// </summary>
    private bool _IsLeftVehicle;

    /// <summary>
    /// Base points per half second in the air; the nth award is _AirScore * n, so 10 gives 10, 20,
    /// 30 and so on.
    /// </summary>
    [Space(30f), Header("ScoreSet")]
    public float _AirScore;

    [Space(30f), Header("ScoreSet")]
    public float _AirTime;

    public float _FlipScore;
    public int _TotalBoneBreak;

    /// <summary>
    /// Running sum of spine1 angular velocity z, added once per physics step without the time step;
    /// a flip is scored when its magnitude passes 360.
    /// </summary>
    private float _rotation;
    private float _StartAirTime;
    private float _AirCount;
    private float _FlipCount;

    /// <summary>
    /// Whether GamePlayCTL._End has been requested because spine1 slowed below 3; keeps _End and
    /// StopEnd from repeating every step.
    /// </summary>
    private bool _IsSleep;

    /// <summary>
    /// Current pose; SetAnim returns early when asked for the same value, so springs are only
    /// rebuilt on a change.
    /// </summary>
    [SerializeField]
    private Type _AnimType;

    [Space(30f), Header("Sound")]
    [SerializeField]
    private AudioSource _AudioScream;

    /// <summary>
    /// Base scream pitch, multiplied by Time.timeScale every Update so the scream slows down during
    /// slow motion.
    /// </summary>
    private float _screamPitch;

    [SerializeField]
    private RandomAudio _SoundOuch;

    public List<AudioClip> _SoundBodyHit;
    public List<AudioClip> _SoundBoneBreak;
    public List<AudioClip> _SoundOuchHit;
    /// <summary>
    /// Allows one scream per airborne stretch; Scream sets it and FixedUpdate clears it whenever
    /// spine1 is grounded.
    /// </summary>
    private bool _IsScreamPlay;

    [SerializeField]
    private float _ScreamSoundMinPitch = 0.75f;

    [SerializeField]
    private float _ScreamSoundMaxPitch = 1f;

    /// <summary>
    /// Pose states chosen by FixedUpdate; Relax has no case in SetAnim, so choosing it only clears
    /// every spring.
    /// </summary>
    public enum Type
    {
        Fly, Defend, Relax, OnVehicle
    }

    /// <summary>
    /// Parts must be collected before the loop, since subscription and Init run only over the
    /// filled dictionary.
    /// </summary>
    private void Awake()
    {
        _IsGround = true;
        GetAllPart(transform);

        foreach (KeyValuePair<string, StickManPart> item in _AllStickPart)
        {
            item.Value._Hit += PartOnHit;
            item.Value.Tear += PartOnTear;
            item.Value.Init(this);
        }
    }

    private void OnDestroy()
    {
        foreach (KeyValuePair<string, StickManPart> item in _AllStickPart)
        {
            item.Value._Hit -= PartOnHit;
        }
    }

    private void FixedUpdate()
    {
        if (_IsStart)
        {
            // Rest check: spine1 slower than 3 requests the end of the run once; speeding up again
            // cancels it through StopEnd.
            if (_AllStickPart["spine1"]._rigi.velocity.magnitude < 3f)
            {
                if (GamePlayCTL._instance._IsAnimMainMenuIsPlay)
                {
                    // While the main-menu animation plays, the whole rest of this physics step is
                    // skipped, including scoring and pose changes.
                    return;
                }

                if (!_IsSleep)
                {
                    _IsSleep = true;
                    GamePlayCTL._instance._End();
                }
            }
            else if (_IsSleep)
            {
                _IsSleep = false;
                GamePlayCTL._instance.StopEnd();
            }

            // Keeps the previous grounded state so that only the ground-to-air transition restarts
            // the air timer and the air multiplier.
            bool isGround = _IsGround;
            _IsGround = _AllStickPart["spine1"].CheckForGround();
            if (isGround && !_IsGround)
            {
                _StartAirTime = Time.time;
                _AirCount = 0f;
            }

            if (_IsGround)
            {
                _IsScreamPlay = false;
            }

            if (!_IsGround)
            {
                // Every half second airborne gives Air score, increments the multiplier, tries a
                // scream and releases any foot joints, so feet stay welded for at most about 0.5 s
                // of flight.
                if ((Time.time - _StartAirTime) > 0.5f)
                {
                    _StartAirTime = Time.time;
                    GamePlayCTL._instance.AddScore(Mathf.RoundToInt(_AirScore * (1f + _AirCount)), ScoreEnum.Air);
                    _AirCount += 1f;
                    // Random.Range(2, 4) with ints yields 2 or 3, so the random-pitch scream is
                    // tried only on the 2nd or 3rd award, and only when that roll matches.
                    if (_AirCount == UnityEngine.Random.Range(2, 4))
                    {
                        if (_AnimType == Type.Fly)
                        {
                            Scream(UnityEngine.Random.Range(_ScreamSoundMinPitch, _ScreamSoundMaxPitch));
                        }
                    }

                    Scream();

                    _BreakJoinFoot();
                }

                // Total airborne time across the whole run; nothing here resets it.
                _AirTime += Time.fixedDeltaTime;
            }

            float num = _rotation;
            float num2 = _AllStickPart["spine1"]._rigi.angularVelocity.z;
            _rotation = num + num2;
            // Example: a steady 5 per step crosses 360 after 73 steps. No flip is scored once
            // spine2 or spine3 is torn, and the sum then keeps growing without being reset.
            if (Mathf.Abs(_rotation) > 360f)
            {
                if (!TearedParts.Contains("spine3") && !TearedParts.Contains("spine2"))
                {
                    _rotation = 0f;
                    GamePlayCTL._instance.AddScore(Mathf.RoundToInt(_FlipScore * (1f + _FlipCount)), ScoreEnum.Flip);
                    _FlipCount += 1f;
                }
            }

            bool flag = false;
            if (!_IsLeftVehicle)
            {
                // Vehicle proximity, checked only until _IsLeftVehicle latches; flag stays false
                // afterwards, which rules out the OnVehicle pose.
                Collider[] array = Physics.OverlapSphere(_AllStickPart["spine1"].transform.position, 2.4f);
                for (int i = 0; i < array.Length; i++)
                {
                    Collider collider = array[i];
                    // A collider counts when it carries VehiclePart or its parent does.
                    if (collider.GetComponent<VehiclePart>() != null || (collider.transform.parent != null && collider.transform.parent.GetComponent<VehiclePart>() != null))
                    {
                        flag = true;
                        break;
                    }
                }
            }

            if (!_IsLeftVehicle && !flag)
            {
                _IsLeftVehicle = true;
            }

            // Pose priority: a hit head or a torn head or torso gives Relax; otherwise near the
            // vehicle and still held (or never welded) gives OnVehicle.
            if (_BrokenBones.ContainsKey("head") || TearedParts.Contains("head") || TearedParts.Contains("spine3") || TearedParts.Contains("spine2"))
            {
                SetAnim(Type.Relax);
            }
            else
            {
                if (flag && (_IsHolderVehicle || _HolderJoint.Count == 0))
                {
                    SetAnim(Type.OnVehicle);
                }
                else
                {
                    bool hasGround = false;
                    // Ground probe placed ahead of motion: the head position plus half of spine1's
                    // velocity, radius 1.6. Moving at (10, 0, 0), the sphere centre sits 5 units
                    // ahead of the head.
                    Collider[] array2 = Physics.OverlapSphere(_AllStickPart["head"].transform.position + (_AllStickPart["spine1"]._rigi.velocity * .5f), 1.6f);
                    foreach (Collider collider2 in array2)
                    {
                        if (collider2.GetComponent<Ground>() != null)
                        {
                            hasGround = true;
                            break;
                        }
                    }

                    // No ground near the probe while spine1 is airborne gives Fly; otherwise a
                    // head faster than 3 gives Defend, else Relax.
                    if (!hasGround && !_IsGround)
                    {
                        SetAnim(Type.Fly);
                    }
                    else if (_AllStickPart["head"]._rigi.velocity.magnitude > 3f)
                    {
                        SetAnim(Type.Defend);
                    }
                    else
                    {
                        SetAnim(Type.Relax);
                    }
                }
            }

            // Runs every step after start, so eject stays disabled as soon as no hand joint
            // remains.
            if (!_CheckHolder())
            {
                GamePlayCTL._instance.EnableEject(false);
            }
        }
    }

    public void SetPose(string name)
    {
        _Animator.Play(name);
    }

    /// <summary>
    /// Launch sequence. The Animator is disabled and bodies made dynamic before SetHolder, so
    /// joints attach at the current pose before the impulse pushes the body.
    /// </summary>
    public void _AddArowForce(float amount)
    {
        _IsStart = true;
        _Animator.enabled = false;
        SetPartKinematic(false);

        SetHolder();

        // The inactive arrow is the one-shot guard: deactivating it at the end means a later call
        // only re-runs the start steps and SetHolder.
        if (_ArrowEnd.activeSelf)
        {
            Collider[] hittedColliders = Physics.OverlapSphere(_ArrowEnd.transform.position, 0.1f);
            if (hittedColliders.Length != 0)
            {
                // Mathf.Lerp clamps amount to 0..1. Example: amount 0.5 gives 300, times a random
                // 0.9 to 1.1, split evenly over the colliders hit, so two colliders get about 150
                // each.
                float num = UnityEngine.Random.Range(0.9f, 1.1f) * Mathf.Lerp((float)_MinForce, (float)_MaxForce, amount) / hittedColliders.Length;
                for (int i = 0; i < hittedColliders.Length; i++)
                {
                    StickManPart component = hittedColliders[i].GetComponent<StickManPart>();
                    if (component != null)
                    {
                        Rigidbody rb = component.GetComponent<Rigidbody>();
                        Vector3 vector = _ArrowEnd.transform.position - _ArrowStart.transform.position;
                        // The arrow vector is not normalized, so a longer arrow gives a larger
                        // impulse; colliders without StickManPart still count in the split above.
                        rb.AddForceAtPosition(vector * num * 2f, _ArrowEnd.transform.position, ForceMode.Impulse);
                    }
                }
            }

            _ArrowEnd.SetActive(false);
        }
    }

    private void PartOnTear(StickManPart stickManPart)
    {
        // The count includes this part. Example: DmgMultiplier 1 on the first tear gives 1 * 75 *
        // (4 + 1) = 375 Dismembered points, and each later tear scales by one more step.
        TearedParts.Add(stickManPart.name);

        float num = stickManPart.DmgMultiplier * 75f * (4 + TearedParts.Count);
        GamePlayCTL._instance.AddScore((int)num, ScoreEnum.Dismembered);
    }

    /// <summary>
    /// Welds hand points, and foot points when enabled, to the first VehiclePart collider found
    /// within 0.15, checking the collider itself or its parent.
    /// </summary>
    private void SetHolder()
    {
        foreach (Transform transformHolder in _Holder)
        {
            Collider[] array = Physics.OverlapSphere(transformHolder.transform.position, 0.15f);
            Rigidbody rigidbody = null;
            float num = 3000f;
            VehiclePart vehiclePart = null;
            foreach (Collider collider in array)
            {
                if (collider.GetComponent<VehiclePart>() != null || (collider.transform.parent != null && collider.transform.parent.GetComponent<VehiclePart>() != null))
                {
                    rigidbody = collider.attachedRigidbody;
                    // The VehiclePart is read from the attached rigidbody, not from the collider
                    // that matched, and its vehicle ID decides the joint strength below.
                    vehiclePart = rigidbody.GetComponent<VehiclePart>();
                    break;
                }
            }

            if (rigidbody != null)
            {
                FixedJoint joint = transformHolder.transform.parent.gameObject.AddComponent<FixedJoint>();
                // The anchor uses the holder's local position, which is relative to the parent the
                // joint is added to, so the weld sits at the holder point.
                joint.anchor = transformHolder.localPosition;
                joint.connectedBody = rigidbody;
                joint.enablePreprocessing = false;

                // Vehicles with ID 18 get a 4500 threshold instead of 3000 for both force and
                // torque.
                if (vehiclePart._vehicle.ID == 18)
                {
                    num *= 1.5f;
                }

                float breakThreshold = num;
                joint.breakTorque = breakThreshold;
                joint.breakForce = breakThreshold;
                _HolderJoint.Add(joint);
                // Any successful hand weld marks the man as held, which FixedUpdate needs for the
                // OnVehicle pose.
                _IsHolderVehicle = true;
            }
        }

        if (_IsUseHolderFoot)
        {
            foreach (Transform t in _HolderFoot)
            {
                Collider[] array = Physics.OverlapSphere(t.transform.position, 0.15f);
                Rigidbody attach = null;

                foreach (Collider collider in array)
                {
                    if (collider.GetComponent<VehiclePart>() != null || (collider.transform.parent != null && collider.transform.parent.GetComponent<VehiclePart>() != null))
                    {
                        attach = collider.attachedRigidbody;
                        break;
                    }
                }

                if (attach != null)
                {
                    FixedJoint joint = t.transform.parent.gameObject.AddComponent<FixedJoint>();
                    joint.anchor = t.localPosition;
                    joint.connectedBody = attach;
                    joint.enablePreprocessing = false;

                    // Foot joints always use 3000 with no vehicle-based boost and do not affect
                    // _IsHolderVehicle.
                    float breakThreshold = 3000f;
                    joint.breakTorque = breakThreshold;
                    joint.breakForce = breakThreshold;
                    _HolderJoinFoot.Add(joint);
                }
            }
        }
    }

    public void SetAnim(Type type)
    {
        if (_AnimType == type)
        {
            return;
        }

        _AnimType = type;
        // Existing springs on every part are cleared first, so poses never mix and Relax ends up
        // with no springs at all.
        foreach (StickManPart value in _AllStickPart.Values)
        {
            value.ClearSpring();
        }

        switch (type)
        {
            case Type.Fly:
                // Each Fly limb receives two JointSpring settings and two 0.5 values; left and
                // right limbs get mirrored targets, e.g. armLU 90 then -30 against armRU -30 then
                // 90, for a flailing motion. Unset targetPosition fields default to 0.
                _AllStickPart["armLU"].StartSpring(new JointSpring[2]
                {
                        new JointSpring
                        {
                            spring = 35f,
                            damper = 2f,
                            targetPosition = 90f
                        },
                        new JointSpring
                        {
                            spring = 35f,
                            damper = 2f,
                            targetPosition = -30f
                        }
                }, new float[2]
                {
                        0.5f,
                        0.5f
                });

                _AllStickPart["armLL"].StartSpring(new JointSpring[2]
                {
                    new JointSpring
                    {
                        spring = 35f,
                        damper = 2f,
                        targetPosition = 60f
                    },
                    new JointSpring
                    {
                        spring = 35f,
                        damper = 2f
                    }
                }, new float[2]
                        {
                        0.5f,
                        0.5f
                        });

                _AllStickPart["armRU"].StartSpring(new JointSpring[2]
                        {
                        new JointSpring
                        {
                            spring = 35f,
                            damper = 2f,
                            targetPosition = -30f
                        },
                        new JointSpring
                        {
                            spring = 35f,
                            damper = 2f,
                            targetPosition = 90f
                        }
                        }, new float[2]
                        {
                        0.5f,
                        0.5f
                        });

                _AllStickPart["armRL"].StartSpring(new JointSpring[2]
                    {
                        new JointSpring
                        {
                            spring = 35f,
                            damper = 2f
                        },
                        new JointSpring
                        {
                            spring = 35f,
                            damper = 2f,
                            targetPosition = 60f
                        }
                    }, new float[2]
                    {
                        0.5f,
                        0.5f
                    });

                _AllStickPart["legLU"].StartSpring(new JointSpring[2]
                    {
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f,
                            targetPosition = -25f
                        },
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f,
                            targetPosition = 75f
                        }
                    }, new float[2]
                    {
                        0.5f,
                        0.5f
                    });

                _AllStickPart["legLL"].StartSpring(new JointSpring[2]
                    {
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f
                        },
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f,
                            targetPosition = -60f
                        }
                    }, new float[2]
                    {
                        0.5f,
                        0.5f
                    });

                _AllStickPart["legRU"].StartSpring(new JointSpring[2]
                    {
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f,
                            targetPosition = 75f
                        },
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f,
                            targetPosition = -25f
                        }
                    }, new float[2]
                    {
                        0.5f,
                        0.5f
                    });

                _AllStickPart["legRL"].StartSpring(new JointSpring[2]
                    {
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f,
                            targetPosition = -60f
                        },
                        new JointSpring
                        {
                            spring = 45f,
                            damper = 3f
                        }
                    }, new float[2]
                    {
                        0.5f,
                        0.5f
                    });

                // Spine2 and spine3 take a single stiffer spring bent to -10 to hold the torso
                // while the limbs move.
                _AllStickPart["spine2"].StartSpring(new JointSpring
                {
                    spring = 100f,
                    damper = 3f,
                    targetPosition = -10f
                });

                _AllStickPart["spine3"].StartSpring(new JointSpring
                {
                    spring = 100f,
                    damper = 3f,
                    targetPosition = -10f
                });
                break;
            case Type.Defend:
                // Defend springs leave damper at its default 0 and pull arms and legs into a
                // curled guard; leg targets of about 120 and -100 fold the knees.
                _AllStickPart["armLU"].StartSpring(new JointSpring
                    {
                        spring = 100f,
                        targetPosition = 25f
                    });

                _AllStickPart["armLL"].StartSpring(new JointSpring
                    {
                        spring = 95f,
                        targetPosition = 65f
                    });

                _AllStickPart["armRU"].StartSpring(new JointSpring
                    {
                        spring = 100f,
                        targetPosition = 35f
                    });

                _AllStickPart["armRL"].StartSpring(new JointSpring
                    {
                        spring = 95f,
                        targetPosition = 55f
                    });

                _AllStickPart["legLU"].StartSpring(new JointSpring
                    {
                        spring = 105f,
                        targetPosition = 125f
                    });

                _AllStickPart["legLL"].StartSpring(new JointSpring
                    {
                        spring = 105f,
                        targetPosition = -95f
                    });

                _AllStickPart["legRU"].StartSpring(new JointSpring
                    {
                        spring = 105f,
                        targetPosition = 115f
                    });

                _AllStickPart["legRL"].StartSpring(new JointSpring
                    {
                        spring = 105f,
                        targetPosition = -105f
                    });

                _AllStickPart["footL"].StartSpring(new JointSpring
                    {
                        spring = 90f,
                        targetPosition = 5f
                    });

                _AllStickPart["footR"].StartSpring(new JointSpring
                    {
                        spring = 90f,
                        targetPosition = -5f
                    });

                _AllStickPart["spine2"].StartSpring(new JointSpring
                    {
                        spring = 120f,
                        targetPosition = -25f
                    });

                _AllStickPart["spine3"].StartSpring(new JointSpring
                    {
                        spring = 120f,
                        targetPosition = -25f
                    });

                _AllStickPart["head"].StartSpring(new JointSpring
                    {
                        spring = 120f,
                        targetPosition = -25f
                    });
                break;
            case Type.OnVehicle:
                // OnVehicle uses the two-number overload with much higher values (up to 5000 on
                // the spine) to hold the body stiff on the vehicle.
                _AllStickPart["armLU"].StartSpring(2000f, 10f);
                _AllStickPart["armLL"].StartSpring(2000f, 10f);
                _AllStickPart["armRU"].StartSpring(2000f, 10f);
                _AllStickPart["armRL"].StartSpring(1000f, 10f);
                _AllStickPart["legLU"].StartSpring(1000f, 15f);
                _AllStickPart["legLL"].StartSpring(1000f, 15f);
                _AllStickPart["legRU"].StartSpring(1000f, 15f);
                _AllStickPart["legRL"].StartSpring(1000f, 15f);
                _AllStickPart["footL"].StartSpring(1000f, 15f);
                _AllStickPart["footR"].StartSpring(1000f, 10f);
                _AllStickPart["spine2"].StartSpring(5000f, 10f);
                _AllStickPart["spine3"].StartSpring(5000f, 10f);
                _AllStickPart["head"].StartSpring(2000f, 10f);
                break;
        }
    }

    /// <summary>
    /// Parts without a Rigidbody are skipped.
    /// </summary>
    private void SetPartKinematic(bool kinematic)
    {
        foreach (KeyValuePair<string, StickManPart> allStickPart in _AllStickPart)
        {
            Rigidbody component = allStickPart.Value.GetComponent<Rigidbody>();
            if (component != null)
            {
                component.isKinematic = kinematic;
            }
        }
    }

    /// <summary>
    /// Depth-first search that only descends through children carrying StickManPart, so a part
    /// under a non-part child is not found; Dictionary.Add throws if two parts share a name.
    /// </summary>
    private void GetAllPart(Transform tran)
    {
        for (int i = 0; i < tran.childCount; i++)
        {
            StickManPart component = tran.GetChild(i).GetComponent<StickManPart>();
            if (component != null)
            {
                _AllStickPart.Add(component.name, component);
                GetAllPart(component.transform);
            }
        }
    }

    /// <summary>
    /// Editor gizmos: the arrow-tip probe, the pose-coloured ground probe that FixedUpdate uses,
    /// and the 0.15 holder probe spheres.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(_ArrowEnd.transform.position, 0.1f);

        if (_IsStart)
        {
            switch (_AnimType)
            {
                case Type.Relax:
                    Gizmos.color = Color.white;
                    break;

                case Type.Defend:
                    Gizmos.color = Color.green;
                    break;

                case Type.Fly:
                    Gizmos.color = Color.blue;
                    break;

                case Type.OnVehicle:
                    Gizmos.color = Color.black;
                    break;
            }

            Gizmos.DrawWireSphere(_AllStickPart["head"].transform.position + (_AllStickPart["spine1"]._rigi.velocity * .5f), 1.6f);
        }

        foreach (Transform transformHolder in _Holder)
        {
            Gizmos.DrawWireSphere(transformHolder.transform.position, 0.15f);
        }

        foreach (Transform t in _HolderFoot)
        {
            Gizmos.DrawWireSphere(t.transform.position, 0.15f);
        }
    }

    /// <summary>
    /// Every hit while running adds the raw damage as Regular score; num is that damage scaled down
    /// by the part's DmgMultiplier and drives the break and sound thresholds.
    /// </summary>
    private void PartOnHit(StickManPart stickManPart, int damage)
    {
        if (_IsStart)
        {

            float num = damage / stickManPart.DmgMultiplier;

            GamePlayCTL._instance.AddScore(damage, ScoreEnum.Regular);

            if (!_BrokenBones.ContainsKey(stickManPart.name))
            {
                _BrokenBones.Add(stickManPart.name, 0);

                // The first hit on the head destroys every hand joint, releasing the man from the
                // vehicle.
                if (stickManPart.name == "head")
                {
                    foreach (Joint item in _HolderJoint)
                    {
                        Destroy(item);
                    }
                }
            }

            // A torn part can no longer break. Example: damage 40 with DmgMultiplier 1.5 gives
            // (int)2.5 = 2, so 40 * 2 * 2 = 160 BoneBreak points.
            if (num > (float)BreakDmg && !TearedParts.Contains(stickManPart.name))
            {
                _TotalBoneBreak++;

                // Slow motion needs the head and torso intact, a part Desc listed in
                // BonesToSlowmo, and no main-menu animation.
                if (!TearedParts.Contains("head") && !TearedParts.Contains("spine3") && !TearedParts.Contains("spine2"))
                {
                    if (Array.IndexOf(BonesToSlowmo, stickManPart.Desc) > -1)
                    {
                        if (!GamePlayCTL._instance._IsAnimMainMenuIsPlay)
                        {
                            SlowMo();
                        }
                    }
                }

                GamePlayCTL._instance.AddScore(damage * (int)(stickManPart.DmgMultiplier + 1f) * 2, ScoreEnum.BoneBreak);
            }

            // Ouch needs no scream playing, an unhit head, num above MinDmg, a non-Fly pose and a
            // coin flip (Random.Range(0, 2) gives 0 or 1), and only Head or Spine parts qualify.
            if (!_AudioScream.isPlaying && !_BrokenBones.ContainsKey("head") && num > (float)MinDmg && _AnimType != Type.Fly && UnityEngine.Random.Range(0, 2) == 1)
            {
                if (stickManPart.Desc == "Head" || stickManPart.Desc == "Spine")
                {
                    if (!GamePlayCTL._instance._IsAnimMainMenuIsPlay)
                    {
                        // Example: MinDmg 20 and num 24 pass 24 / 30 = 0.8; num 30 or more clamps
                        // to 1.
                        _SoundOuch.Play(_SoundOuchHit, Mathf.Clamp01(num / (float)(MinDmg * 1.5f)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unity's overloaded null comparison treats destroyed joints, including ones broken by
    /// exceeding breakForce, as null, so this is true while any hand joint survives.
    /// </summary>
    private bool _CheckHolder()
    {
        foreach (Joint item in _HolderJoint)
        {
            if (item != null)
            {
                return true;
            }
        }

        return false;
    }

    public bool _CheckHolderFoot()
    {
        foreach (Joint item in _HolderJoinFoot)
        {
            if (item != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Foot joints are destroyed only when foot holding is enabled and at least one still exists.
    /// </summary>
    private void _BreakJoinFoot()
    {
        if (_IsUseHolderFoot)
        {
            if (_CheckHolderFoot())
            {
                foreach (Joint item in _HolderJoinFoot)
                {
                    if (item != null)
                    {
                        Destroy(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The push of (10000, 50000, 0) on spine1 uses the default continuous force mode and happens
    /// only when some hand joint still existed; foot joints are released either way.
    /// </summary>
    public void Eject()
    {
        if (_CheckHolder())
        {
            foreach (Joint item in _HolderJoint)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }

            _AllStickPart["spine1"]._rigi.AddForce(new Vector3(10000f, 50000f));
        }

        _BreakJoinFoot();
    }

    /// <summary>
    /// Skipped when Func._instance.Sound equals -1 or the menu animation plays. The pitch is stored
    /// for Update rather than set here, and volume is fixed at 0.4.
    /// </summary>
    private void Scream(float pitch = 1f)
    {
        if (Func._instance.Sound == -1f)
        {
            return;
        }

        if (GamePlayCTL._instance._IsAnimMainMenuIsPlay)
        {
            return;
        }

        if (!_AudioScream.isPlaying)
        {
            if (!_IsScreamPlay)
            {
                _AudioScream.volume = 0.4f;
                _IsScreamPlay = true;
                _screamPitch = pitch;
                _AudioScream.Play();
            }
        }
    }

    public void StopScream()
    {
        if (Func._instance.Sound == -1f)
        {
            return;
        }

        if (_AudioScream.isPlaying)
        {
            _AudioScream.Stop();
        }
    }

    /// <summary>
    /// Keeps the scream pitch tied to time scale. Example: slow motion at 0.2 with base pitch 0.9
    /// gives 0.18, and it returns to 0.9 when time scale is restored.
    /// </summary>
    private void Update()
    {
        if (_AudioScream.pitch != Time.timeScale * _screamPitch)
        {
            _AudioScream.pitch = Time.timeScale * _screamPitch;
        }

        // Clears the held flag once every hand joint is gone, whether by Eject, a head hit or
        // physics breaking.
        if (_IsStart && _IsHolderVehicle && !_CheckHolder())
        {
            _IsHolderVehicle = false;
        }
    }

    /// <summary>
    /// Skipped when Func._instance.Slow equals -1. WaitForSeconds counts scaled time, so at 0.2 the
    /// 0.0667 s wait lasts about 0.33 real seconds before time scale is reset to 1.
    /// </summary>
    private void SlowMo()
    {
        if (Func._instance.Slow == -1f)
        {
            return;
        }

        Time.timeScale = 0.2f;
        StartCoroutine(SlowTime(0.06666667f));
    }

    private IEnumerator SlowTime(float time = 1f)
    {
        yield return new WaitForSeconds(time);
        Time.timeScale = 1f;
    }
}
