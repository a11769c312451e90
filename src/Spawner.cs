/*
 * Spawns a set number of random prefab bodies, one after each random delay, at random points and z
 * rotations inside a rectangle centered on this object, and pushes each one downward. Spawn stops
 * any running coroutine before starting a new one. ResetSpawn only stops the coroutine and leaves
 * spawned objects in place. The rectangle is drawn as a gizmo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {

	[SerializeField] private Vector2 _zone = Vector2.one;
	[SerializeField] private List<Rigidbody> _PrefabsSpawner;
	[SerializeField] private int _amount = 10;
	[SerializeField] private float _minDelay;
	[SerializeField] private float _maxDelay = 1;
	[SerializeField] private float _minStartSpeed = 0;
	[SerializeField] private float _maxStartSpeed = 10;
    private List<GameObject> _ListSpawn = new List<GameObject>();
    private Coroutine _DoSpwawn;

	IEnumerator DoSpawn()
	{
		int i = 0;
		while (i < _amount)
		{
			// The cast to Vector2 drops z, so spawns sit at z = 0; the x offset ranges from
			// -zone.x/2 to +zone.x/2.
			Rigidbody spawned = (Rigidbody)Instantiate(_PrefabsSpawner[Random.Range(0, _PrefabsSpawner.Count)],
				(Vector2)transform.position + new Vector2(
	            	Random.Range(-_zone.x * 0.5f, _zone.x * 0.5f), 
	            	Random.Range(-_zone.y * 0.5f, _zone.y * 0.5f)),
                	Quaternion.Euler(0, 0, Random.Range(0, 360)));
            spawned.transform.SetParent(this.transform);
            _ListSpawn.Add(spawned.gameObject);
			// VelocityChange adds the downward speed regardless of the body's mass.
			spawned.AddForce(Vector3.down * Random.Range(_minStartSpeed, _maxStartSpeed), ForceMode.VelocityChange);
			yield return new WaitForSeconds(Random.Range(_minDelay, _maxDelay));
			i++;
		}
	}
    public void Spawn()
    {
        // A run still spawning is stopped first, so only the latest run is kept and reset stops it.
        ResetSpawn();
        _DoSpwawn = StartCoroutine(DoSpawn());
    }

    public void ResetSpawn ()
    {
        if (_DoSpwawn != null)
            StopCoroutine(_DoSpwawn);
    }

	void OnDrawGizmos()
	{
		Gizmos.color = Color.black;
		Gizmos.DrawWireCube(transform.position ,_zone);
	}

}
