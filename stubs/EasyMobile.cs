// Stand-in for the EasyMobile plug-in (ads and game services), which can't run here: removing ads
// is a flag, a rewarded ad is never ready unless a test says so, and a reported score is printed.
using System;

namespace EasyMobile
{
    public static class Advertising
    {
        static bool adsRemoved;
        // Only a test sets this.
        public static bool rewardedAdReady;
        public static event Action AdsRemoved;

        public static bool IsAdRemoved() => adsRemoved;
        public static bool IsRewardedAdReady() => rewardedAdReady;
        public static void ResetRemoveAds() => adsRemoved = false;

        public static void RemoveAds()
        {
            adsRemoved = true;
            AdsRemoved?.Invoke();
        }
    }

    public static class GameServices
    {
        static bool initialized;
        public static bool IsInitialized() => initialized;
        public static void ManagedInit() => initialized = true;
        public static void ReportScore(long score, string leaderboardName) => Console.WriteLine($"Leaderboard {leaderboardName}: {score}");
    }
}
