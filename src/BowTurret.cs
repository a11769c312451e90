/*
 * Turns a turret toward the current stick man while its follow target is within _radius and fires
 * the arrow it holds. After each shot it loads a new arrow at _ArrowPos, until _NumArrowCanShot
 * reaches zero. _CoroShot allows only one shot and reload sequence to run at a time, so shots are
 * spaced at least TimeReload apart.
 */
using System.Collections;
using UnityEngine;

public class BowTurret : MonoBehaviour
{
    [SerializeField] private Arrow _ArrowPrefabs;
    [SerializeField] private Transform _ArrowPos;
    [SerializeField] private int _NumArrowCanShot;

    [SerializeField] private float _radius;
    [SerializeField] private float TimeReload;

    bool _IsInRadius;

    /// <summary>
    /// The arrow currently loaded at _ArrowPos; after the last shot it still refers to the arrow
    /// that was fired.
    /// </summary>
    Arrow _ArrowCurrent;

    /// <summary>
    /// Not null while a shot and its reload wait are running; Update starts a new shot only when it
    /// is null.
    /// </summary>
    Coroutine _CoroShot;

    private void Start()
    {
        _ArrowCurrent = Instantiate(_ArrowPrefabs);
        _ArrowCurrent.transform.SetParent(_ArrowPos);
        _ArrowCurrent.transform.position = _ArrowPos.position;
        _ArrowCurrent.transform.rotation = _ArrowPos.rotation;
        // The name carries the number of shots left when the arrow is loaded.
        _ArrowCurrent.name = "Arrow" + _NumArrowCanShot;
    }

    private void Update()
    {
        if (GamePlayCTL._instance._StickManCurrent != null)
        {
            // The distance is measured in XY only, so depth is ignored.
            bool _IsInRadius = Vector2.Distance(transform.position, GamePlayCTL._instance._StickManCurrent._TargetFollowCam.position) <= _radius;
            if (_IsInRadius && _ArrowCurrent != null)
            {
                Vector3 pos = transform.position;
                float deltaY = pos.y - GamePlayCTL._instance._StickManCurrent._TargetFollowCam.position.y;
                float deltaX = pos.x - GamePlayCTL._instance._StickManCurrent._TargetFollowCam.position.x;

                // The angle points from the target to the turret, plus 90 degrees; a target
                // directly below gives atan2 of 90 and a z angle of 180.
                transform.eulerAngles = new Vector3(0, 0, 90 + Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI);
                if (_CoroShot == null && _NumArrowCanShot > 0)
                {
                    _CoroShot = StartCoroutine(_Shot());
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, _radius);
    }

    IEnumerator _Shot()
    {
        _NumArrowCanShot--;
        // Moving the arrow to the turret's parent stops it from following the turret's rotation
        // once fired.
        _ArrowCurrent.transform.SetParent(transform.parent);
        _ArrowCurrent.Shot();
        // Once the count hits zero, no new arrow is loaded, and the count check in Update stops
        // further shots.
        if (_NumArrowCanShot > 0)
        {
            _ArrowCurrent = Instantiate(_ArrowPrefabs);
            _ArrowCurrent.transform.SetParent(_ArrowPos);
            _ArrowCurrent.transform.position = _ArrowPos.position;
            _ArrowCurrent.transform.rotation = _ArrowPos.rotation;
            _ArrowCurrent.name = "Arrow" + _NumArrowCanShot;
        }
        yield return new WaitForSeconds(TimeReload);
        _CoroShot = null;
    }
}
