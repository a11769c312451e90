/*
 * Acts like a flipper: when another body hits the lever above the marker _1 while the lever is
 * idle, it plays its rotation tween and pushes that body away with a force that fades over a few
 * physics steps. _Ishit blocks new hits until a delayed Invoke clears it. An enabled TweenRotation
 * also blocks hits while the swing plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lever : MonoBehaviour
{
    [SerializeField] private float _Force = 1000;
    private Rigidbody Rigidbody;
    [SerializeField] private int _BounceFrames = 5;
    private TweenRotation tweenRotation;
    [SerializeField] private float _TimeDelay=2;
    [SerializeField] private ForceMode _ForceMode;
    private bool _Ishit=false;
    [SerializeField] private bool _IsLeft;
    private void Start()
    {
        Rigidbody = this.GetComponent<Rigidbody>();
        tweenRotation = transform.GetComponent<TweenRotation>();
    }
    float angle;
    public Transform _1;
    /// <summary>
    /// Reads only the first contact point. The colliding object must carry a Rigidbody, because
    /// collision.rigidbody goes straight to AddForce.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (!tweenRotation.enabled)
            if (!_Ishit)
            {
                Vector2 _PosiHit = (Vector2)collision.contacts[0].point;
                Vector2 direction = Vector2.Reflect(_PosiHit, (Vector2)collision.transform.position);
                Vector2 _localVitriHit = _PosiHit - (Vector2)transform.position;
                Vector2 _localVitri_1 = (Vector2)(_1.position - transform.position);
                if (_localVitriHit.y > _localVitri_1.y)
                {
                    _Ishit = true;
                    tweenRotation.ResetToBeginning();
                    tweenRotation.PlayForward();
                    if (_IsLeft)
                    {
                        direction.x *= -1;
                    }
                    StartCoroutine(AddForce(direction.normalized * _Force, collision.rigidbody, _BounceFrames));
                    // Invoked by name, so renaming acacacac without changing this string leaves
                    // _Ishit stuck at true.
                    Invoke("acacacac", _TimeDelay);
                }
            }
    }
    void acacacac()
    {
        _Ishit = false;
    }
    private IEnumerator AddForce(Vector3 force, Rigidbody rigi, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Force scales by 1 - i/frames, so with 5 frames the steps get 1, 0.8, 0.6, 0.4 and
            // 0.2 of it.
            rigi.AddForce(force * Mathf.Lerp(1f,0f,(float)i / (float)frames), _ForceMode);
            yield return new WaitForFixedUpdate();
        }
    }
}
