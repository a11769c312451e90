/*
 * Sets up a volley of arrows aimed into a target box and fires it when a stick man enters this
 * trigger. CreateArrow spawns _ArrowCount pooled arrows at random points inside the Zone box
 * centred on _TargetZone and tilts each one by _ArrowAngle. OnTriggerEnter disables the zone
 * collider and fires the arrows one at a time. ResetArrowZone recycles the arrows, spawns a new
 * set and re-enables the collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowShotZone : MonoBehaviour
{
    [SerializeField] private Arrow _ArrowPrefabs;
    [SerializeField] private float _ArrowAngle;
    [SerializeField] private Transform _TargetZone;
    [SerializeField] private Vector3 Zone;
    [SerializeField] private float _TimeDelayShot;

    [SerializeField] private int _ArrowCount;

    Collider Collider;
    /// <summary>
    /// Holds the arrows in the current volley; CreateArrow fills it and ResetArrowZone empties it.
    /// </summary>
    List<Arrow> _AllArrow = new List<Arrow>();

    private void Start()
    {
        CreateArrow();
    }

    void CreateArrow()
    {
        if (Collider == null)
        {
            Collider = GetComponent<Collider>();
        }
        Collider.enabled = true;

        for (int i = 0; i < _ArrowCount; i++)
        {
            Arrow arrow = ObjectPoolExtensions.Spawn(_ArrowPrefabs);
            arrow.transform.parent = transform;
            // Each axis is offset randomly within ±half the zone size; for example, Zone.x 10 puts
            // x within ±5 of the target. z is always -15.
            arrow.transform.position = new Vector3(_TargetZone.transform.position.x + Random.Range(-Zone.x / 2, Zone.x / 2), _TargetZone.transform.position.y + Random.Range(-Zone.y / 2, Zone.y / 2), -15);
            arrow.transform.localEulerAngles = new Vector3(0, 0, _ArrowAngle);
            _AllArrow.Add(arrow);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_TargetZone.transform.position, Zone);
    }

    private void OnTriggerEnter(Collider other)
    {
        StickManPart stickManPart = other.GetComponent<StickManPart>();
        if (stickManPart)
        {
            // Disabling the collider means the volley fires only once until CreateArrow runs
            // again.
            Collider.enabled = false;
            StartCoroutine(Shot());
        }
    }

    IEnumerator Shot()
    {
        foreach (Arrow arrow in _AllArrow)
        {
            arrow.Shot();
            // The wait also follows the last arrow, which only delays the end of the coroutine.
            yield return new WaitForSeconds(_TimeDelayShot);
        }
    }

    public void ResetArrowZone()
    {
        // Stops a volley that is still running, so arrows that have been recycled are not fired
        // afterwards.
        StopAllCoroutines();
        foreach (var arrow in _AllArrow)
        {
            arrow.RecycleArrow();
        }
        _AllArrow.Clear();
        CreateArrow();
    }
}
