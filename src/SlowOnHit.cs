/*
 * Each collision with this object calls the gameplay controller's slow-time switch.
 */
using UnityEngine;

public class SlowOnHit : MonoBehaviour {
    private void OnCollisionEnter(Collision collision)
    {
        
		GamePlayCTL._instance.ChangeSlowTime();
    }
}
