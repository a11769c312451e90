/*
 * Spins the object about z every frame and pushes whatever it touches. Each contact adds a force
 * along the contact surface in the spin direction, plus a torque, and StickManPart bodies take
 * damage. Entering contact plays the active clip and starts a timer; while the timer runs, neither
 * clip can restart. Leaving contact plays the idle clip, and audio pitch follows Time.timeScale.
 */
using UnityEngine;

public class Saw : MonoBehaviour
{
    [SerializeField]
    private float _Damage;
    [SerializeField]
    private AudioClip _IdleAudio;
    [SerializeField]
    private AudioClip ActiveAudio;

    [SerializeField]
    private float _force = 100f;
    [SerializeField]
    private float _rotateSpeed = -1000f;
    [SerializeField]
    private float _Pitch = 1f;
    [SerializeField]
    private float ActiveSoundTime = 0.2f;

    private AudioSource _audioSource;
    private float time;
    void Start()
    {
        this._audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        transform.Rotate(0, 0, _rotateSpeed * Time.deltaTime);
        // Timer counts down in scaled seconds and stops once it reaches zero or below.
        if (this.time > 0)
        {
            this.time -= Time.deltaTime;
        }
        if (Func._instance.Sound == -1) return;
        // Pitch tracks timeScale times _Pitch and is only written when it differs.
        if (_audioSource.pitch != Time.timeScale * _Pitch)
        {
            _audioSource.pitch = Time.timeScale * _Pitch;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        this.Hit(collision);
        this.PlayActive();
    }

    void OnCollisionStay(Collision collision)
    {
        // Continuous hits are skipped while the game is paused.
        if (Time.timeScale <= 0) return;
        this.Hit(collision);
    }

    void OnCollisionExit(Collision collision)
    {
        this.PlayIdle();
    }
    private void PlayIdle()
    {
        if (Func._instance.Sound == -1) return;
        if (this.time > 0) return;
        this._audioSource.clip = this._IdleAudio;
        this._audioSource.Play();
    }
    private void PlayActive()
    {
        if (Func._instance.Sound == -1) return;
        if (this.time > 0) return;
        this.time = this.ActiveSoundTime;
        this._audioSource.clip = this.ActiveAudio;
        this._audioSource.Play();
    }

    private void Hit(Collision collision)
    {
        // (normal.y, -normal.x) is the normal turned a quarter clockwise, a surface tangent. For
        // example, normal (0,1) gives (1,0), which becomes (-_force, 0) when _rotateSpeed is
        // negative.
        var pushDirection = new Vector3(collision.contacts[0].normal.y, -collision.contacts[0].normal.x);
        pushDirection.Normalize();
        pushDirection *= Mathf.Sign(_rotateSpeed) * _force;
        collision.rigidbody.AddForce(pushDirection);
        // Torque has the sign opposite to the spin speed, scaled by _force.
        collision.rigidbody.AddTorque(0, 0, Mathf.Sign(-_rotateSpeed) * _force);

        StickManPart _StickManPart = collision.transform.GetComponent<StickManPart>();
        if (_StickManPart != null)
        {
            // Damage is 25 plus relative speed times _Damage, truncated to int. For example, speed
            // 4 with _Damage 5 gives 45.
            _StickManPart._TakeDamage((int)(25 + collision.relativeVelocity.magnitude * _Damage), new Vector3[] { collision.contacts[0].point }, 3);
        }
    }
}
