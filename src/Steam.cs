/*
 * While a collider stays in the trigger, each physics step starts a new fading push on its
 * rigidbody, so the pushes overlap. During the main-menu animation, the first contact also
 * switches slow time once.
 */
using UnityEngine;
using System.Collections;

public class Steam : MonoBehaviour {

	[SerializeField] private ForceMode _ForceMode;
	[SerializeField] private float _SteamFoece = 3000;
	[SerializeField] private int _BounceFrames = 5;
	[SerializeField] private Vector3 VectorForce = new Vector3(0,1,0);
    private bool _isSlow;

    void OnTriggerStay (Collider other)
	{
		if (GamePlayCTL._instance._IsAnimMainMenuIsPlay && _isSlow == false) {
            _isSlow = true;
            GamePlayCTL._instance.ChangeSlowTime();
        }
		StartCoroutine(AddForce (VectorForce * _SteamFoece, other.attachedRigidbody, _BounceFrames));
	}

	private IEnumerator AddForce(Vector3 force,Rigidbody rigi, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
            if (rigi != null)
			    rigi.AddForce(force * Mathf.Lerp(1, 0, (float)i/(float)frames), _ForceMode);
			yield return new WaitForFixedUpdate();
		}
	}

}
