using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour {

    public static AdsController instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows an ad after a death unless the no-ads purchase is bought (NoAds 1).
    /// </summary>
    public void GameOver()
    {
        if (PlayerPrefs.GetInt("NoAds") != 1)
        {
            Advertisement.Show();
        }
    }
}
