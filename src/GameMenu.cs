/*
 * Drives the in-level UI panels and is reached through the static instance set in Awake, which
 * PlayerController uses on a win and on a death. It counts deaths, shows the win, finish, like and
 * rate panels, pauses the game by setting the time scale to zero, and loads scenes by build index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMenu : MonoBehaviour {

    public static GameMenu instance;
    public GameObject _Win, _Finish, _LikeOrNot, _Rate, _Paused, _Joystick, _PauseButton;
    public Text _Deaths;

    private int _DeathsNumber;

    /// <summary>
    /// Control 1 (move toward the touch) hides the joystick; a saved Control 0 shows it.
    /// </summary>
    private void Awake()
    {
        instance = this;
        if(PlayerPrefs.HasKey("Control"))
            if(PlayerPrefs.GetInt("Control") == 1)
            {
                _Joystick.SetActive(false);
            }
            else
            {
                _Joystick.SetActive(true);
            }
    }

    public void SetDeaths()
    {
        // The count is stored on this instance, so it starts from zero whenever the scene is
        // loaded again.
        _DeathsNumber++;
        _Deaths.text = "Death count: " + _DeathsNumber.ToString();
    }

    //Menu Stuff
    public void Win(bool finish)
    {
        Sound(PlaySounds.Win);
        if (!finish)
        {
            _Win.SetActive(true);
        }else
        {
            _Finish.SetActive(true);
        }
    }

    public void LoadScene(bool back)
    {
        Sound(PlaySounds.Button);
        if (back)
        {
            // Back goes to build index 1; otherwise the next build index loads, for example index
            // 5 loads 6.
            SceneManager.LoadScene(1);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    public void Sound (PlaySounds sound)
    {
        if (SoundController.instance)
        {
            SoundController.instance.PlaySound(sound);
        }
    }

    public void LikeOrNot(bool like)
    {
        if (like)
        {
            _Rate.SetActive(true);
            _LikeOrNot.SetActive(false);
        }
        else
        {
            _Finish.SetActive(true);
            _LikeOrNot.SetActive(false);
        }
    }

    public void LikeActive()
    {
        _LikeOrNot.SetActive(true);
    }

    public void Paused(bool pause)
    {
        if (pause)
        {
            // A time scale of 0 stops physics steps and makes Time.deltaTime zero, which freezes
            // any movement scaled by it.
            Time.timeScale = 0;
            _Paused.SetActive(true);
        }
        else
        {
            Time.timeScale = 1;
            _Paused.SetActive(false);
        }
    }

    public void Rate(bool rated)
    {
        if (rated)
        {
            Application.OpenURL("market://details?id=com.CydaDex.WorldsHardestGame");
            // Sets the rated key to 1. MainMenu.Play, MainMenu.LoadLevel and
            // PlayerController.Finished read this key to decide whether to show the rate panel or
            // let play go on.
            PlayerPrefs.SetInt("rated", 1);
            _Finish.SetActive(true);
            _Rate.SetActive(false);
            _LikeOrNot.SetActive(false);
        }
        else
        {
            _Finish.SetActive(true);
            _LikeOrNot.SetActive(false);
            _Rate.SetActive(false);
        }
    }
}
