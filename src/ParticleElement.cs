/*
 * Scales a particle burst by a strength factor. Awake caches the ParticleSystem's starting
 * lifetime, speed and size. Each Emit call then moves the object, sets its z rotation, multiplies
 * the flagged values by the clamped strength and emits the resulting count. Every Emit starts
 * again from the cached originals, so repeated calls do not compound the scaling. Awake must run
 * before Emit.
 */
using UnityEngine;

public class ParticleElement : MonoBehaviour
{
    [SerializeField]
    private int _emissionCount = 10;
    [SerializeField]
    private float _maxStrength = 5f;
    [SerializeField]
    private bool _affectCount = true;
    [SerializeField]
    private bool _affectLifeTime = true;
    [SerializeField]
    private bool _affectSpeed = true;
    [SerializeField]
    private bool _affectSize = true;

    private ParticleSystem _particle;
    private Transform _transform;
    private float _origLifeTime;
    private float _origSpeed;
    private float _origSize;

    public int EmissionCount
    {
        get
        {
            return this._emissionCount;
        }
    }

    private void Awake()
    {
        this._particle = this.GetComponent<ParticleSystem>();
        this._transform = this.transform;

        this._particle.playOnAwake = false;
        // These cached values are the baseline that every Emit call scales from.
        this._origLifeTime = this._particle.startLifetime;
        this._origSpeed = this._particle.startSpeed;
        this._origSize = this._particle.startSize;
    }

    public void StopEffect()
    {
        this._particle.Stop();
    }

    public void Emit(Vector3 position, float angle = 0f, float strength = 1f)
    {
        this._transform.position = position;
        // Only z is replaced, so the x and y rotation set on the object are kept.
        this._transform.eulerAngles = new Vector3(this._transform.eulerAngles.x, this._transform.eulerAngles.y, angle);

        // Working values are reset from the baseline on every call, so earlier strengths don't
        // accumulate.
        this._count = this._emissionCount;
        this._lifeTime = this._origLifeTime;
        this._speed = this._origSpeed;
        this._size = this._origSize;

        // Strength is clamped to 0.._maxStrength. For example, strength 2 with 10 particles emits
        // RoundToInt(20) = 20 particles, while strength 0 emits none.
        float cal = Mathf.Clamp(strength, 0f, this._maxStrength);

        if (this._affectCount)
        {
            this._count = Mathf.RoundToInt(this._count * cal);
        }
        if (this._affectLifeTime)
        {
            this._lifeTime *= cal;
        }
        if (this._affectSpeed)
        {
            this._speed *= cal;
        }
        if (this._affectSize)
        {
            this._size *= cal;
        }

        this._particle.startLifetime = this._lifeTime;
        this._particle.startSpeed = this._speed;
        this._particle.startSize = this._size;
        this._particle.Emit(this._count);
    }

    private int _count;
    private float _lifeTime;
    private float _speed;
    private float _size;
}
