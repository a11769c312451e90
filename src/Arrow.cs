/*
 * Moves an arrow and handles what happens when it hits something. Shot starts the flight and
 * Update moves the arrow along its own negative x axis. The first valid contact ends the flight:
 * the arrow pins itself to the hit body with a FixedJoint, damages a StickManPart, and pushes the
 * hit body away from the point it was fired from. RecycleArrow undoes the flight state and returns
 * the arrow to the pool. Shot relies on the components that Start caches, so it must run after
 * Start.
 */
using LormeTix.Bridge;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    /// <summary>
    /// Gates both movement in Update and hit handling in Hit, so a spent or idle arrow neither
    /// moves nor registers hits.
    /// </summary>
    private bool _isFlying;
    [SerializeField] private float _speed = 200;
    [SerializeField] private float _damage = 1;
    [SerializeField] private float _Force = 1;

    /// <summary>
    /// Recorded by Shot; Hit uses it, in XY only, as the origin of the push direction.
    /// </summary>
    private Vector2 _ShotPosition;

    Collider _collider;
    Rigidbody _Rigi;

    RaycastHit _hit;

    private void Start()
    {
        _collider = GetComponent<Collider>();
        _Rigi = GetComponent<Rigidbody>();
    }

    public void RecycleArrow()
    {
        _isFlying = false;
        FixedJoint joint = GetComponent<FixedJoint>();
        // Removes the joint left by an earlier hit, so a pooled arrow starts its next flight
        // unattached.
        if (joint != null) Destroy(joint);
        if (_Rigi != null) _Rigi.isKinematic = true;
        transform.SetParent(ObjectPool._instance.transform);
        gameObject.Recycle();
    }

    void Update()
    {
        if (_isFlying)
        {
            // With _speed 200 at 60 frames per second, the arrow moves about 3.3 units per frame.
            transform.Translate(-_speed * Time.deltaTime, 0, 0, Space.Self);
        }
    }

    public void Shot()
    {
        _isFlying = true;
        _collider.enabled = true;
        _ShotPosition = transform.position;
        if (_Rigi != null)
        {
            _Rigi.isKinematic = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Hit(other);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // A trigger arrow gets its hits through OnTriggerEnter instead.
        if (!_collider.isTrigger)
        {
            Hit(collision.collider);
        }
    }

    void Hit(Collider other)
    {
        if (other.isTrigger)
        {
            return;
        }
        if (!_isFlying)
        {
            return;
        }

        if (other.gameObject.layer == gameObject.layer)
        {
            return;
        }

        // Cleared before the joint is added, so later contacts, including contacts with the body
        // it is now fixed to, are ignored.
        _isFlying = false;

        StickManPart stickManPart = other.GetComponent<StickManPart>();
        Ground ground = other.GetComponent<Ground>();
        if (stickManPart != null)
        {
            // Damage is _speed times _damage, truncated to an int; the defaults give 200.
            stickManPart._TakeDamage((int)(_speed * _damage), new Vector3[] { stickManPart.transform.position }, 1);
            FixedJoint fixedJoint = gameObject.AddComponent<FixedJoint>();
            fixedJoint.connectedBody = other.attachedRigidbody;
        }
        else if (ground != null)
        {
            // If the ground has no rigidbody, connectedBody is null and the joint fixes the arrow
            // to the world.
            FixedJoint fixedJoint = gameObject.AddComponent<FixedJoint>();
            fixedJoint.connectedBody = other.attachedRigidbody;
        }
        else if (other.attachedRigidbody != null)
        {
            FixedJoint fixedJoint = gameObject.AddComponent<FixedJoint>();
            fixedJoint.connectedBody = other.attachedRigidbody;
        }

        if (other.attachedRigidbody != null)
        {
            // The direction runs from the shot origin to the hit point and is normalized, then
            // scaled by 100·_Force·_speed; the defaults give 20000.
            other.attachedRigidbody.AddForce((Vector3)(((Vector2)transform.position - _ShotPosition).normalized * 100 * _Force * _speed));
        }
    }
}
