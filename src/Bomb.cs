/*
 * Makes a bomb explode after a hard impact or when Blow is called. The explosion hides the bomb
 * child, plays its particles, and then, over _blowTime, grows an overlap sphere on each fixed
 * step. Each step pushes nearby rigidbodies with an impulse that fades as the sphere grows, sets
 * off other bombs that have not yet exploded, and damages stick man parts. The _IsBum flag makes
 * sure each bomb starts its explosion only once. GamePlayCTL's main-menu animation flag decides
 * whether slow time starts, whether the first child effect and the sound play, and whether chained
 * bombs go off with no delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    [SerializeField] private float _blowDelay;
    [SerializeField] private float _triggerForce = 10f;
    [SerializeField] private float _blowForce = 100f;
    [SerializeField] private float _blowRadius = 15f;
    [SerializeField] private float _blowTime = 0.1f;

    /// <summary>
    /// Current sphere radius and impulse, recomputed on each step of the expansion.
    /// </summary>
    float _radius, _force;

    /// <summary>
    /// Set as soon as an explosion is scheduled; collision and chain triggers check it so they fire
    /// only once.
    /// </summary>
    bool _IsBum;

    [SerializeField] private ParticleSystem _blowParticles;

    Renderer _Spriterenderer;
    Collider _collider;
    Rigidbody _rigi;

    AudioSource _audioSource;

    Vector3 _pos;

    [SerializeField] GameObject _BombChild;

    [SerializeField] List<GameObject> _RocketChild;

    void Start()
    {
        // The renderer and collider come from _BombChild, so hiding them leaves the root object
        // free to run the coroutine.
        _Spriterenderer = _BombChild.GetComponent<Renderer>();
        _collider = _BombChild.GetComponent<Collider>();
        _rigi = GetComponent<Rigidbody>();
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!_IsBum)
        {
            // With _triggerForce 10, an impact at relative speed 8 is ignored and one at 12 sets
            // the bomb off.
            if (collision.relativeVelocity.magnitude < _triggerForce)
            {
                return;
            }
            else
            {
                _IsBum = true;
                if (GamePlayCTL._instance._IsAnimMainMenuIsPlay)
                {
                    GamePlayCTL._instance.ChangeSlowTime();
                }

                Blow(_blowDelay);
            }
        }
    }

    /// <summary>
    /// The total delay is blowTime plus _blowDelay, because BlowCoroutine waits _blowDelay again.
    /// </summary>
    public void Blow(float blowTime)
    {
        // Setting the flag here marks a chained bomb at once, so other explosions do not call Blow
        // on it again while it waits.
        _IsBum = true;
        StartCoroutine(Blowwwww(blowTime));
    }

    IEnumerator Blowwwww(float blowTime)
    {
        yield return new WaitForSeconds(blowTime);
        StartCoroutine(BlowCoroutine());
    }

    IEnumerator BlowCoroutine()
    {
        yield return new WaitForSeconds(_blowDelay);
        _IsBum = true;

        _Spriterenderer.enabled = false;
        _collider.enabled = false;
        _blowParticles.Play(true);

        if (GamePlayCTL._instance._IsAnimMainMenuIsPlay == true)
        {
            _blowParticles.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            _blowParticles.transform.GetChild(0).gameObject.SetActive(true);
        }

        foreach (GameObject v in _RocketChild)
        {
            if (v != null)
            {
                v.gameObject.SetActive(false);
            }
        }

        if (GamePlayCTL._instance._IsAnimMainMenuIsPlay == false
    && Func._instance.Sound == 1)
        {
            _audioSource.Play();
        }

        float time = 0;

        // The centre is captured once and used for every impulse, while the overlap sphere uses
        // the live position.
        _pos = transform.position;
        while (time < _blowTime)
        {
            float ti = time / _blowTime;
            // With _blowTime 0.1, fixedDeltaTime 0.02 and radius 15, ti runs 0, 0.2, 0.4, 0.6,
            // 0.8, so the radius is 0, 3, 6, 9, 12 and the force is 100, 80, 60, 40, 20.
            _radius = Mathf.Lerp(0, _blowRadius, ti);

            Collider[] colliders = Physics.OverlapSphere(transform.position, _radius);
            for (int i = 0; i < colliders.Length; i++)
            {
                Rigidbody rigi = colliders[i].attachedRigidbody;
                // Bodies are collected again on every step, so one body can be pushed several
                // times during a single explosion.
                if (rigi != null && rigi != _rigi)
                {
                    _force = Mathf.Lerp(_blowForce, 0, ti);
                    rigi.AddExplosionForce(_force, _pos, _radius, 0.25f, ForceMode.Impulse);

                    Bomb rigiBomb = rigi.GetComponent<Bomb>();
                    if (rigiBomb != null && !rigiBomb._IsBum)
                    {
                        // A random delay of 0 to 0.2 s staggers the chain; during the main-menu
                        // animation the delay is 0.
                        float t = Random.Range(0, 0.2f);
                        if (GamePlayCTL._instance._IsAnimMainMenuIsPlay == true)
                        {
                            t = 0;
                        }
                        rigiBomb.Blow(t);
                    }
                    else
                    {
                        StickManPart stickManPart = rigi.GetComponent<StickManPart>();
                        if (stickManPart != null)
                        {
                            // This branch handles any rigidbody that is not an unexploded bomb;
                            // damage is half the current force, truncated, so a force of 80 deals
                            // 40.
                            stickManPart._TakeDamage((int)(_force * 0.5f), new Vector3[] { stickManPart.transform.position }, 1);
                        }
                    }
                }
            }
            // Advances by the fixed step that matches the WaitForFixedUpdate below.
            time += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // The bomb object remains for 2 s after the expansion, and its destruction ends this
        // coroutine.
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _blowRadius);
    }
}
