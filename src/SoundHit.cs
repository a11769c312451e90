/*
 * Plays the inherited clip when a stick-man part hits this object at or above the minimum speed,
 * except while the main-menu animation plays.
 */
using UnityEngine;

public class SoundHit : RandomAudio {

	[SerializeField] private float _minForceToSound = 10;
	[SerializeField] private float _maxForceToSound = 30;


	private void OnCollisionEnter(Collision collision)
	{
		StickManPart character =  collision.gameObject.GetComponent<StickManPart>();
		if (character !=  null)
		{
            if (collision.relativeVelocity.magnitude >= _minForceToSound && !GamePlayCTL._instance._IsAnimMainMenuIsPlay)
            {
                // The second argument is impact speed over the max, e.g. 15 / 30 = 0.5; speeds
                // above the max give more than 1.
                Play(_AudioClip, collision.relativeVelocity.magnitude / _maxForceToSound);
            }
		}
	}

}
