/*
 * Every physics step, this overwrites the Rigidbody's angular velocity with a spin about z at
 * _velocity, discarding any other rotation.
 */
using UnityEngine;

public class VelocityAngle : MonoBehaviour
{
	private void Awake()
	{
		this._rigidbody = base.GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		this._rigidbody.angularVelocity = new Vector3(0f, 0f, this._velocity);
	}

	private Rigidbody _rigidbody;

	[SerializeField]
	private float _velocity;
}
