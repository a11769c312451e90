using UnityEngine;

public class ChainBall : MonoBehaviour {
    Rigidbody _rigi;
    // Use this for initialization
    void Start()
    {
        _rigi = GetComponent<Rigidbody>();
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 _eulerAngles = transform.eulerAngles;
        var angle = _eulerAngles.z;
        // Each frame only z rotation is kept, so x and y rotation are reset to zero.
        _rigi.MoveRotation(Quaternion.Euler(0, 0, angle));
    }
}
