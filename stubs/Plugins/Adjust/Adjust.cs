// Stands in for the Adjust SDK (com.adjust.sdk): start keeps the config and each tracked event is written to the log; no attribution server answers.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        private static AdjustConfig config;

        public static void start(AdjustConfig adjustConfig)
        {
            config = adjustConfig;
            Log(AdjustLogLevel.Info, "started, app token " + config.appToken + ", " + config.environment);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (config == null)
            {
                Debug.LogError("Adjust: trackEvent before start; event " + adjustEvent.eventToken + " dropped");
                return;
            }
            Log(AdjustLogLevel.Info, "event " + adjustEvent.eventToken
                + (adjustEvent.currency != null ? ", revenue " + adjustEvent.revenue + " " + adjustEvent.currency : "")
                + (adjustEvent.transactionId != null ? ", transaction " + adjustEvent.transactionId : ""));
        }

        private static void Log(AdjustLogLevel level, string message)
        {
            if (level >= config.logLevel)
            {
                Debug.Log("Adjust: " + message);
            }
        }
    }

    public class AdjustConfig
    {
        public string appToken;
        public AdjustEnvironment environment;
        public AdjustLogLevel logLevel = AdjustLogLevel.Info;
        public bool eventBufferingEnabled;
        public Action<AdjustAttribution> attributionChangedDelegate;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            this.attributionChangedDelegate = attributionChangedDelegate;
        }
    }

    public class AdjustEvent
    {
        public string eventToken;
        public double revenue;
        public string currency;
        public string transactionId;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }
    }

    public class AdjustAttribution
    {
        public string trackerName;
        public string trackerToken;
        public string network;
        public string campaign;
        public string adgroup;
        public string creative;
    }
}
