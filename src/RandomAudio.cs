/*
 * Plays a random clip from a given list as a one-shot on the lazily fetched AudioSource, unless
 * Func._instance.Sound is -1.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RandomAudio : MonoBehaviour
{
    [SerializeField]
    public List<AudioClip> _AudioClip;
    private AudioSource _audio;
    private AudioSource _AudioSorce { get { return this._audio ?? (this._audio = this.GetComponent<AudioSource>()); } }

    public void Play(List<AudioClip> audio, float volumeScale = 1.0f)
    {
        if (Func._instance.Sound == -1) return;
        // Integer Random.Range excludes the upper bound, so any index is valid; an empty list
        // leaves no valid index.
        this._AudioSorce.PlayOneShot(audio[Random.Range(0, audio.Count)],volumeScale);
    }
}
