// Stands in for OneSignal for Unity, a notification service that can't be reached here: EndInit records the
// app id and the handler; no notification arrives.
using System;
using UnityEngine;

public static class OneSignal
{
    public static string appId;
    public static Action<OSNotificationOpenedResult> notificationOpened;

    public static Builder StartInit(string appId) => new Builder { id = appId };

    public class Builder
    {
        internal string id;
        Action<OSNotificationOpenedResult> opened;

        public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            appId = id;
            notificationOpened = opened;
            Engine.Record("OneSignal started " + id);
        }
    }
}

public class OSNotificationOpenedResult { }
