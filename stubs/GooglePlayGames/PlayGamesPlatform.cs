// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): a local player who signs in when asked, achievements and saved games kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly LocalPlayer player = new LocalPlayer();
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        private readonly SavedGameClient savedGames;

        private PlayGamesPlatform()
        {
            savedGames = new SavedGameClient(player);
        }

        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// For tests: when true, sign-in is refused (Authenticate calls back false).
        /// </summary>
        public static bool SignInFails { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        // Saved games are always kept here, so the configuration changes nothing.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// For tests: forgets the platform (sign-in, achievements, saved games), clears SignInFails
        /// and DebugLogEnabled, and clears Social.Active.
        /// </summary>
        public static void Reset()
        {
            instance = null;
            SignInFails = false;
            DebugLogEnabled = false;
            Social.Active = null;
        }

        public ILocalUser localUser => player;

        public ISavedGameClient SavedGame => savedGames;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log(player.authenticated
                ? "Play Games: achievement " + achievementID + " progress " + progress
                : "Play Games: not signed in, achievement " + achievementID + " not reported");
            if (!player.authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            double known;
            if (!achievements.TryGetValue(achievementID, out known) || progress > known)
            {
                achievements[achievementID] = progress;
            }
            callback?.Invoke(true);
        }

        /// <summary>
        /// Lists only the achievements reported during this run, while the real platform loads
        /// every achievement defined for the game.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            if (player.authenticated)
            {
                foreach (KeyValuePair<string, double> pair in achievements)
                {
                    list.Add(new Achievement(pair.Key, pair.Value));
                }
            }
            callback?.Invoke(list.ToArray());
        }

        /// <summary>
        /// Only logs in this stub, while the real platform opens its achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log(player.authenticated
                ? "Play Games: achievements screen opened"
                : "Play Games: not signed in, achievements screen not opened");
        }

        /// <summary>
        /// Only logs in this stub, while the real platform opens its leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log(player.authenticated
                ? "Play Games: leaderboard screen opened"
                : "Play Games: not signed in, leaderboard screen not opened");
        }

        private class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Answers at once, before returning, and shows no sign-in screen, while the real
            /// sign-in is asynchronous and may show one.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                // A refused sign-in leaves the player signed out, as the service does.
                authenticated = !SignInFails;
                if (DebugLogEnabled)
                {
                    Debug.Log(authenticated ? "Play Games: signed in" : "Play Games: sign-in failed");
                }
                callback?.Invoke(authenticated);
            }
        }

        private class Achievement : IAchievement
        {
            public Achievement(string id, double percentCompleted)
            {
                this.id = id;
                completed = percentCompleted >= 100.0;
            }

            public string id { get; }
            public bool completed { get; }
        }
    }
}
