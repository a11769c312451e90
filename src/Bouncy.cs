/*
 * Bounces colliding bodies away from this object's centre toward the contact point, with a force
 * that fades over a few fixed steps.
 */
using System.Collections;
using UnityEngine;

public class Bouncy : MonoBehaviour
{
    [SerializeField] private ForceMode _ForceMode;
    [SerializeField] private float _BounceForce = 3000;
    [SerializeField] private int _BounceFrames = 5;
    void OnCollisionEnter(Collision collision)
    {
        // The Vector2 conversion drops z. The offset is not normalized, so contacts farther from
        // the centre push harder.
        Vector2 force = (collision.contacts[0].point - transform.position) * _BounceForce;
        StartCoroutine(AddForce(force, collision.rigidbody, _BounceFrames));
    }

    IEnumerator AddForce(Vector3 force, Rigidbody rigi, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // With 5 frames, the multipliers are 1, 0.8, 0.6, 0.4, 0.2.
            rigi.AddForce(force * Mathf.Lerp(1f, 0f, (float)i / (float)frames), _ForceMode);
            yield return new WaitForFixedUpdate();
        }
    }
}
