/*
 * Plays a hero's sounds through its single AudioSource, so each new clip replaces whatever was
 * playing. Mute follows the global soundSwitch, read once in Start.
 */
using UnityEngine;
using DG.Tweening;
public class HeroSourceEffect : MonoBehaviour
{
    private AudioSource _audio;
    public AudioClip attackClip;
    public AudioClip moveClip;
    public AudioClip idleClip;
    public AudioClip specialClip;
     void Start()
    {
        _audio = GetComponent<AudioSource>();
        _audio.mute = AudioClipManager.Instance.soundSwitch;
    }
    public void AttackSourceEffect()
    {
        _audio.clip = attackClip;
        _audio.Play();
    }
    public void MoveSourceEffect()
    {
        // Restarts the move clip only when another clip is set or the move clip has stopped, so
        // repeated calls keep it playing without restarting it.
        if (_audio.clip != moveClip || (_audio.clip==moveClip&&!_audio.isPlaying))
        {
            _audio.clip = moveClip;
            _audio.Play();
        }
    }
    public void IdleSourceEffect()
    {
        // Switches to idle only out of the move sound, so an attack or special sound already
        // playing is not cut off.
        if(_audio.clip==moveClip)
        {
            _audio.clip = idleClip;
            _audio.Play();
        }
    }
    public void SpecialSourceEffect()
    {
        if(_audio.clip!=specialClip||(_audio.clip==specialClip&&!_audio.isPlaying))
        {
            _audio.clip = specialClip;
            _audio.Play();
        }
    }
}
