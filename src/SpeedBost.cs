using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves a tween through a looped list of waypoints. When an unbroken vehicle part enters the
/// trigger, it pushes that vehicle's push body along x with a force that fades over ten physics
/// steps.
/// </summary>
public class SpeedBost : MonoBehaviour {

	[SerializeField] private List<Transform> transforms;
	[SerializeField] private TweenPosition _TransMove;
	[SerializeField] private float _force = 1000;
	private int i;

	public void LoopMove()
	{
		// After the last waypoint the tween jumps to the first and heads for the second, so index
		// 0 is only a start point.
		i++;
		if (i >= transforms.Count) {
			i = 1;
			_TransMove.transform.localPosition = transforms [0].transform.localPosition;
		}

		_TransMove.from = _TransMove.transform.localPosition;
		_TransMove.to = transforms [i].transform.localPosition;
		_TransMove.ResetToBeginning();
		_TransMove.PlayForward();
	}

	void OnTriggerEnter (Collider other)
	{
		VehiclePart v = other.GetComponent<VehiclePart>();
		if (v == null && other.transform.parent != null)
			v = other.transform.parent.GetComponent<VehiclePart>();

		if (v == null || v._IsBroken)
			return;

		if (v._vehicle._pushBody != null)
			StartCoroutine(_PushForce(v._vehicle._pushBody ,new Vector3(_force,0,0), 10));
	}

	private IEnumerator _PushForce(Rigidbody rigidbody, Vector3 force, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			rigidbody.AddForce(force * Mathf.Lerp(1, 0, (float)i/(float)frames));
			yield return new WaitForFixedUpdate();
		}
	}
}
