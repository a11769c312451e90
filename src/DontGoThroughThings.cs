using UnityEngine;

/// <summary>
/// Keeps a fast body from passing through colliders between physics steps: when it moved farther
/// than _MinExtent since the last step, a ray from the previous position to the new one that meets
/// a solid collider puts the body back at that collider.
/// </summary>
public class DontGoThroughThings : MonoBehaviour
{
    // Movement per step below which the body cannot skip past a collider.
    [SerializeField] private float _MinExtent = 0.1f;
    // Distance kept from the hit point.
    [SerializeField] private float _Skin = 0.05f;

    private Rigidbody _Rigi;
    private Collider _Collider;
    private Vector3 _PreviousPosition;

    private void Awake()
    {
        _Rigi = GetComponent<Rigidbody>();
        _Collider = GetComponent<Collider>();
    }

    private void OnEnable()
    {
        _PreviousPosition = transform.position;
    }

    private void FixedUpdate()
    {
        Vector3 movement = transform.position - _PreviousPosition;
        float distance = movement.magnitude;
        // A kinematic body is placed by code, not carried through things.
        if (_Rigi != null && !_Rigi.isKinematic && distance > _MinExtent)
        {
            Vector3 direction = movement / distance;
            RaycastHit hit;
            if (Physics.Raycast(_PreviousPosition, direction, out hit, distance)
                && hit.collider != null && hit.collider != _Collider && !hit.collider.isTrigger)
            {
                transform.position = hit.point - direction * _Skin;
            }
        }
        _PreviousPosition = transform.position;
    }
}
