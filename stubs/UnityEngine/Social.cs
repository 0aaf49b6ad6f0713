// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): calls go to the active platform; until one is activated, a local one with nobody signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ISocialPlatform localPlatform = new LocalPlatform();
        private static ISocialPlatform active;

        /// <summary>
        /// The platform the calls go to; setting null puts back the local one.
        /// </summary>
        public static ISocialPlatform Active
        {
            get { return active ?? localPlatform; }
            set { active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        // No social service behind it: nobody can sign in, nothing is kept, no screen opens.
        private class LocalPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;

            public bool authenticated => false;

            public void Authenticate(Action<bool> callback)
            {
                callback?.Invoke(false);
            }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                callback?.Invoke(false);
            }

            public void LoadAchievements(Action<IAchievement[]> callback)
            {
                callback?.Invoke(new IAchievement[0]);
            }

            public void ShowAchievementsUI()
            {
                Debug.Log("Social: no platform active, achievements screen not opened");
            }

            public void ShowLeaderboardUI()
            {
                Debug.Log("Social: no platform active, leaderboard screen not opened");
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }
}
