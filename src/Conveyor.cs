/*
 * Sets the velocity of each rigidbody in contact to _Dir times _Force times the frame delta.
 */
using UnityEngine;

public class Conveyor : MonoBehaviour {
	   
    [SerializeField] private float _Force;
    [SerializeField] private Vector3 _Dir = new Vector3(1f, 0f, 0f);

    void OnCollisionStay(Collision collision)
    {
        collision.rigidbody.velocity = _Dir * _Force * Time.deltaTime;
    }
}
