/*
 * Runs the main menu. It hides level blockers based on saved progress, shows the sound and control
 * choices on their toggle objects, and switches between the menu, the level list, the locked
 * message and the rate panel. Progress, sound, control and rating are all kept in PlayerPrefs keys
 * that PlayerController and GameMenu also use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour {

    public static MainMenu instance;
    public GameObject _MainMenu, _NoConnection, _Levels, _LevelBlockers, _LockedMessage, _WatchVideoToUnlock, _SoundIsON, _SoundIsOFF, _TouchON, _TouchOFF, panelRateUs, RateUs;

	// Use this for initialization
	void Awake () {
        instance = this;

	}

    void Start()
    {
        if (!PlayerPrefs.HasKey("rated"))
        {
            PlayerPrefs.SetInt("rated", 0);
        }

        // The loop below only checks HasKey, so the stored string value does not matter.
        PlayerPrefs.SetString("0", "1");  /// this is so if kept the app for couple of days the first level stays unlocked :)
        // Blocker child i is hidden when key i exists. PlayerController.Finished writes key
        // buildIndex - 1, so finishing the scene at build index 3 writes key 2 and hides child 2.
        for (int i = 0; i < _LevelBlockers.transform.childCount; i++)
        {
            if (PlayerPrefs.HasKey(i.ToString()))
            {
                _LevelBlockers.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        SoundCheck();
        CheckControl();
    }

    void CheckControl()
    {
        // A missing key counts as control 0, which matches PlayerController's fallback.
        if (PlayerPrefs.HasKey("Control"))
        {
            if (PlayerPrefs.GetInt("Control") == 0)
            {
                _TouchON.SetActive(false);
                _TouchOFF.SetActive(true);
            }
            else
            {
                _TouchON.SetActive(true);
                _TouchOFF.SetActive(false);
            }
        }
        else
        {
            _TouchON.SetActive(false);
            _TouchOFF.SetActive(true);
        }

    }

    public void SetControl(int control)
    {
        // Only stored here; PlayerController and GameMenu read it in Awake when a level loads.
        PlayerPrefs.SetInt("Control", control);
        Sound(PlaySounds.Button);
    }

    
    public void Play()
    {
        Sound(PlaySounds.Button);
        // Key 3 holds 1 once the scene at build index 4 is finished. From then on, while rated is
        // still 0, the rate panel opens over the level list.
        if (PlayerPrefs.HasKey("3"))
        {
            if (PlayerPrefs.GetInt("3") == 1)
            {
                if (PlayerPrefs.GetInt("rated") == 0)
                {
                    _Levels.SetActive(true);
                    panelRateUs.SetActive(true);
                
                }
                else
                {
                    _Levels.SetActive(true);
                    panelRateUs.SetActive(false);
                }
            }
            else
            {
                _Levels.SetActive(true);
            }
        }
        else
        {
            _Levels.SetActive(true);
        }
        _MainMenu.SetActive(false);
    }

    public void ShowUnityAD()
    {
        Advertisement.Show();
    }

    public void Back()
    {
        Sound(PlaySounds.Button);
        _MainMenu.SetActive(true);
        _Levels.SetActive(false);
    }

    public void BackFromLocked()
    {
        Sound(PlaySounds.Button);
        _Levels.SetActive(true);
        _LockedMessage.SetActive(false);
    }

    public void LoadLevel(int scene)
    {
        Sound(PlaySounds.Button);
        // Scene 3 stays closed behind the rate panel while rated is 0.
        if (scene == 3)
        {
            if (PlayerPrefs.GetInt("rated") == 0)
            {
                panelRateUs.SetActive(true);
            }
            else
                SceneManager.LoadScene(scene);
        }
        else
        {
            SceneManager.LoadScene(scene);
        }
    }

    public void Sound(PlaySounds sound)
    {
        if (SoundController.instance)
        {
            SoundController.instance.PlaySound(sound);
        }

    }

    public void Locked()
    {
        Sound(PlaySounds.Locked);
        _LockedMessage.SetActive(true);
    }

    public void SoundOnOff(bool sound)
    {
        // The button sound plays only when sound is being turned on.
        if (sound)
        {
            PlayerPrefs.SetInt("Sound", 1);
            SoundController.instance.StartStopMusic(true);
            Sound(PlaySounds.Button);
        }
        else
        {
            PlayerPrefs.SetInt("Sound", 0);
            SoundController.instance.StartStopMusic(false);
        }
    }

    public void SoundCheck()
    {
        // When no key is saved, sound counts as on.
        if (PlayerPrefs.HasKey("Sound"))
        {
            if (PlayerPrefs.GetInt("Sound") == 1)
            {
                _SoundIsON.SetActive(true);
                _SoundIsOFF.SetActive(false);
            }
            else
            {
                _SoundIsON.SetActive(false);
                _SoundIsOFF.SetActive(true);
            }
        }
        else
        {
            _SoundIsON.SetActive(true);
            _SoundIsOFF.SetActive(false);
        }
    }
}
