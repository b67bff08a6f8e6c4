// Stands in for the Facebook SDK for Unity, a service that can't be reached here: init completes at once,
// and ActivateApp is recorded once init has run.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            if (IsInitialized) Engine.Record("Facebook ActivateApp");
            else Debug.Log("FB.ActivateApp refused: FB.Init has not run");
        }
    }
}
