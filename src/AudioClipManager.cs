/*
 * Provides one shared AudioSource for music and interface sounds, plus two settings switches saved
 * in PlayerPrefs. Awake publishes the instance and the static source, so the static Play methods
 * and HeroSourceEffect.Start rely on it having run first.
 */
using UnityEngine;
using DG.Tweening;
public class AudioClipManager : MonoBehaviour
{
    public static AudioClipManager Instance;
    public static AudioSource _audio;
    public AudioClip[] attackClips;
    public AudioClip goClip;
    public AudioClip downClip;
    public AudioClip hallBackGroundClip;
    public AudioClip gameBackGroundClip;
    public AudioClip clickClip;
    public AudioClip startPageClip;
    public AudioClip battleBeginClip;
    public AudioClip segmentChange;
    public AudioClip battleEnd;
    [HideInInspector]
    public bool musicSwitch;
    [HideInInspector]
    public bool soundSwitch;
    private void Awake()
    {
        Instance = this;
        _audio = GetComponent<AudioSource>();
        // A missing key reads as 0, so both switches start false on a fresh install.
        musicSwitch = PlayerPrefs.GetInt("MusicSwitch") == 1 ? true : false;
        soundSwitch = PlayerPrefs.GetInt("SoundSwitch") == 1 ? true : false;
        // The source's mute is kept equal to soundSwitch here and in SoundSwitch. musicSwitch is
        // only stored and never applied to the source.
        _audio.mute = soundSwitch;
    }
    public void MusicSwitch()
    {
        musicSwitch = !musicSwitch;
        PlayerPrefs.SetInt("MusicSwitch", musicSwitch ? 1 : 0);
    }
    public void SoundSwitch()
    {
        soundSwitch = !soundSwitch;
        PlayerPrefs.SetInt("SoundSwitch", soundSwitch ? 1 : 0);
        _audio.mute = soundSwitch;
    }
    public static void Play(AudioClip clip)
    {
        // Assigning the clip replaces and restarts whatever the shared source was playing.
        _audio.clip = clip;
        _audio.Play();
    }
    public static void Play()
    {
        _audio.Play();
    }

}
