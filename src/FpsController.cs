/*
 * Turns off vsync and targets 60 frames per second, and sets the NoAds preference to 0 when it is
 * missing. It keeps one copy across scene loads by destroying any later duplicates.
 */
using UnityEngine;

public class FpsController : MonoBehaviour {

    static FpsController instance;

    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        if (!PlayerPrefs.HasKey("NoAds"))
        {
            PlayerPrefs.SetInt("NoAds", 0);
        }

        DontDestroyOnLoad(gameObject);
        if (instance == null)
            instance = this;
        else
        {
            DestroyObject(gameObject);
        }
    }
}
