/*
 * Sets up the Facebook SDK and app activation in Awake and registers a OneSignal notification
 * handler in Start. It passes revive-click and game-over logs to the analytics object in _V4.
 */
using UnityEngine;
using Facebook.Unity;

public class GoogleAnalytics : MonoBehaviour
{
    public GoogleAnalyticsV4 _V4;

    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
        FB.Init();
        LogToFacebook();
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

    void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
        .HandleNotificationOpened(HandleNotificationOpened)
                     .EndInit();
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }

    public void LogHelpClick()
    {
        _V4.LogEvent("Revive Click", "Revive Click", "Revive Click", 1);
    }

    public void LogGameOver()
    {
        _V4.LogScreen("GameOver");
    }

    public void LogToFacebook()
    {

        // Activation has to wait until the SDK is initialized, so if that has not happened yet it
        // runs in the Init callback.
        if (!FB.IsInitialized)
            FB.Init(() =>
            {

                FB.ActivateApp();
            });
        else
        {
            FB.ActivateApp();
        }
    }
    
}
