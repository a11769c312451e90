/*
 * Follows a target with the camera. While _IsTargetFollow is set and a target exists, each frame
 * eases the camera toward the target at z -10. It also widens the main camera's orthographic size
 * by how far the camera lags behind. SetTarGet snaps the camera to the target and sets the base
 * size of 8 that this zoom scales.
 */
using UnityEngine;

public class CameraFl : MonoBehaviour {

    private Transform _Target;
    public bool _IsTargetFollow;
    [SerializeField]
    float _time = 1.0f;
    [SerializeField]
    float _zoom = 0.1f;
    [SerializeField]
    float _smoothCam = 2.0f;
    [SerializeField]
    private Vector3 _Velocity;
    Vector3 _newPosi;
    float _newOrtho, _originOrtho, _orthoVelocity;

    Vector3 _Offset;
    /// <summary>
    /// Reads and writes Camera.main, which is not necessarily the camera this script sits on.
    /// </summary>
    public float OrthoSize
    {
        get
        {
            return Camera.main.orthographicSize;
        }
        set
        {
            Camera.main.orthographicSize = value;
        }
    }
    void Update()
    {
        if (_Target != null && _IsTargetFollow)
        {
            _newPosi = Vector3.SmoothDamp(this.transform.position, _Target.position, ref _Velocity, _time);
            Vector3 myPosi = _newPosi;
            Vector3 posimyCam = this.transform.position;
            myPosi.z = -10.0f;
            this.transform.position = myPosi;
            // The lag is measured in x and y only. With base 8, _zoom 0.1 and a 5-unit lag, the
            // target size is 8 × 1.5 = 12.
            float delta = ((Vector2)(_Target.position - _newPosi)).magnitude;
            _newOrtho = _originOrtho * (1 + delta * _zoom);
            OrthoSize = Mathf.SmoothDamp(OrthoSize, _newOrtho, ref _orthoVelocity, _time);
        }
    }

    public void SetTarGet(Transform target)
    {
        _Target = target;
        // A null target is stored, so Update stops following.
        if (target == null) { return; }
        Vector3 posimyCam = target.position;
        posimyCam.z = -10.0f;
        this.transform.position = posimyCam;
        _Offset = this.transform.position - target.transform.position;
        _originOrtho = 8.0f;
    }
}
