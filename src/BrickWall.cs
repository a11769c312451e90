/*
 * Releases a group of bricks when one of them is hit by an object on layer 8 or 9. Every BrickWall
 * sibling under the same parent gets constraints that freeze only X and Y rotation and is marked
 * as hit, so later collisions are ignored. A brick with no parent releases only itself.
 */
using UnityEngine;

public class BrickWall : MonoBehaviour
{
    /// <summary>
    /// Set in Start; the group release reads each sibling's copy, so every sibling must have run
    /// Start first.
    /// </summary>
    [HideInInspector] public Rigidbody _rigi;
    [HideInInspector] public bool _isHit;

    void Start()
    {
        _rigi = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (_isHit)
        {
            return;
        }

        if (collision.gameObject.layer == 8 || collision.gameObject.layer == 9)
        {
            if (transform.parent != null)
            {
                for (int i = 0; i < transform.parent.childCount; i++)
                {
                    BrickWall child = transform.parent.GetChild(i).GetComponent<BrickWall>();
                    if (child == null)
                    {
                        continue;
                    }
                    // Replaces any earlier constraints, which frees position and Z rotation for
                    // the brick.
                    child._rigi.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
                    child._isHit = true;
                }
            }
            else
            {
                _isHit = true;
                _rigi.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
        }
    }
}
