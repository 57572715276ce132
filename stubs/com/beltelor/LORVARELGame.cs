// Stand-in for the maker's shared game library: analytics and ads only log what they are asked.
using System;

namespace com.beltelor.LORVARELGame
{
    public class LORVARELGame
    {
        public static readonly LORVARELGame instance = new LORVARELGame();
        public readonly Analytics analytics = new Analytics();
        public readonly Ads ads = new Ads();

        public class AnalyticsData
        {
            public readonly string trackingId, appName, appVersion;
            public AnalyticsData(string trackingId, string appName, string appVersion)
            {
                this.trackingId = trackingId; this.appName = appName; this.appVersion = appVersion;
            }
        }

        public class Analytics
        {
            public void Event(string category, string action, string label, long value = 0)
            {
                Log("event " + category + " / " + action + " / " + label + " / " + value);
            }

            public void AppView(string screen) { Log("view " + screen); }

            private static void Log(string what)
            {
                Console.WriteLine("[analytics " + LORVARELSettings.analytics.value.trackingId + "] " + what);
            }
        }

        public class Ads
        {
            public void onSuccess(Action<Ads> action) { action(this); }
            public void showInterstitial() { Console.WriteLine("[ads] interstitial"); }
        }
    }
}
