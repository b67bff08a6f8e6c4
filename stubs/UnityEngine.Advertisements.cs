// Stands in for Unity Ads, an ad service that can't be reached here: Show records the ad it shows.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => Engine.Record("Ad shown");
    }
}
