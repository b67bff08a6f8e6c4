// Stands in for the Google Analytics plugin's component, a service that can't be reached here:
// what it is asked to send is recorded.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Engine.Record($"Analytics event {eventCategory}/{eventAction}/{eventLabel}/{value}");

    public void LogScreen(string title) => Engine.Record("Analytics screen " + title);
}
