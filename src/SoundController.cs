using UnityEngine;

public enum PlaySounds { Win, Button, Locked, Lose, PickUp }

/// <summary>
/// Plays the game's effects and music; PlayerPrefs "Sound" 0 means off, and no key means on.
/// </summary>
public class SoundController : MonoBehaviour {

    public static SoundController instance;
    public AudioSource _Music, _Effects;
    // One clip for each PlaySounds value, in the enum's order.
    public AudioClip[] _Clips;

    void Awake()
    {
        instance = this;
    }

    // With no saved Sound value, sound is on, as MainMenu.SoundCheck shows it.
    bool SoundOn
    {
        get { return PlayerPrefs.GetInt("Sound", 1) != 0; }
    }

    void Start()
    {
        StartStopMusic(SoundOn);
    }

    public void PlaySound(PlaySounds sound)
    {
        if (!SoundOn)
            return;
        _Effects.PlayOneShot(_Clips[(int)sound]);
    }

    public void StartStopMusic(bool play)
    {
        if (play)
            _Music.Play();
        else
            _Music.Stop();
    }
}
