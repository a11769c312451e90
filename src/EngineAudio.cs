/*
 * Sets an engine sound's pitch from an input of 0 to 20, scaled by Time.timeScale.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EngineAudio : MonoBehaviour
{
    [SerializeField]
    private float _Pitch;
    [SerializeField]
    private float _MaxPitch;
    [SerializeField]
    private AudioSource _AudioSource;
    private float _pitch;

    public float Value
    {
        get
        {
            return _pitch;
        }
        set
        {
            // With _Pitch 1, _MaxPitch 2 and a value of 10, the pitch is 1.5; inputs past 20 stay
            // at 2. The getter returns this pitch, not the input.
            _pitch = _Pitch + Mathf.Clamp01(value / 20f) * (_MaxPitch - _Pitch);
        }
    }

    void Update()
    {
        if (Func._instance.Sound == -1.0f) return;
        // The pitch is written only when it changes and is skipped while Sound is -1.
        if (_AudioSource.pitch != Time.timeScale * _pitch) _AudioSource.pitch = Time.timeScale * _pitch;

    }
}
