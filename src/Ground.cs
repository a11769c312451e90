/*
 * Spawns named dust particles where a hard enough hit lands, and, when the speed-up flag is on,
 * asks any unbroken vehicle part resting on this ground to push its vehicle.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
	[SerializeField]
	private bool _UseSpeedUp;

	[SerializeField]
	private string _particleName = "dust";

	[SerializeField]
	private float _minForceToParticle = 26f;

	private void OnCollisionEnter(Collision collision)
	{
		// Strength is the relative speed plus the other body's own speed, truncated to an int
		// before the threshold test.
		int num = (int)(collision.relativeVelocity.magnitude + collision.rigidbody.velocity.magnitude);
		ParticleElement particleElement = ParticlesManager.Get(_particleName);
		if (!(particleElement == null) && num >= _minForceToParticle)
		{
			// Heavier bodies emit more, e.g. strength 40 and mass 2 give 40 × 2.5 / 200 = 0.5.
			float num2 = (float)num * (1f + collision.rigidbody.mass * 0.75f) / 200f;
			if (collision.gameObject.GetComponent<Bomb>() != null)
			{
				num2 *= 0.1f;
			}
			// At most three contact points emit, however many the collision reports.
			for (int i = 0; i < collision.contacts.Length && i < 3; i++)
			{
				particleElement.Emit(collision.contacts[i].point, 0f, num2);
			}
		}
	}

	private void OnCollisionStay(Collision collision)
	{
		if (!_UseSpeedUp)
		{
			return;
		}
		VehiclePart component = collision.transform.GetComponent<VehiclePart>();
		if (!(component == null) && !component._IsBroken)
		{
			component._vehicle.PushForce();
		}
	}
}
