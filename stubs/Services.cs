// Stand-ins for the ad and analytics services that the game reports to: an event is printed and kept, a
// rewarded video counts as watched at once, an interstitial is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class Analytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name, object value = null)
        {
            string e = value == null ? name : name + " " + value;
            Events.Add(e);
            Engine.Output.WriteLine("analytics: " + e);
        }
    }

    public static class Ads
    {
        public static void ShowRewardedVideo(string placement, Action onWatched)
        {
            Engine.Output.WriteLine("ads: rewarded video " + placement);
            onWatched();
        }

        public static void ShowInterstitial()
        {
            Engine.Output.WriteLine("ads: interstitial");
        }
    }
}
