// Stand-in for the Google Play Games plugin, not the plugin: the platform that the scripts reach
// through Social and PlayGamesPlatform.Instance. Its client comes from src's PlayGamesClientFactory.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform sInstance;
        readonly IPlayGamesClient mClient;

        PlayGamesPlatform(IPlayGamesClient client) => mClient = client;

        public static bool DebugLogEnabled { get => OurUtils.Logger.DebugLogEnabled; set => OurUtils.Logger.DebugLogEnabled = value; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
                return sInstance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            sInstance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient(configuration));
        }

        /// <summary>Makes the platform the one Social forwards to.</summary>
        public static PlayGamesPlatform Activate()
        {
            OurUtils.Logger.d("Activating PlayGamesPlatform.");
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// The platform is its own local user here; the plugin hands out a separate
        /// PlayGamesLocalUser object.
        /// </summary>
        public ILocalUser localUser => this;

        public bool authenticated => mClient.IsAuthenticated();

        public void Authenticate(Action<bool> callback) => mClient.Authenticate(callback);

        public void SignOut() => mClient.SignOut();

        public ISavedGameClient SavedGame => mClient.GetSavedGameClient();

        public IEventsClient Events => mClient.GetEventsClient();

        public IQuestsClient Quests => mClient.GetQuestsClient();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => mClient.ReportProgress(achievementID, progress, callback);

        public void ReportScore(long score, string board, Action<bool> callback) => mClient.SubmitScore(board, score, callback);

        public void ShowAchievementsUI() => mClient.ShowAchievementsUI();

        public void ShowLeaderboardUI() => mClient.ShowLeaderboardUI();
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
        }
    }

    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);

        bool IsAuthenticated();

        void SignOut();

        void ReportProgress(string achievementId, double progress, Action<bool> callback);

        void SubmitScore(string leaderboardId, long score, Action<bool> callback);

        void ShowAchievementsUI();

        void ShowLeaderboardUI();

        ISavedGameClient GetSavedGameClient();

        IEventsClient GetEventsClient();

        IQuestsClient GetQuestsClient();
    }

    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

    /// <summary>The editor's client: nobody can sign in, and nothing is recorded.</summary>
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback)
        {
            OurUtils.Logger.d("DummyClient: sign-in fails in the editor.");
            callback(false);
        }

        public bool IsAuthenticated() => false;
        public void SignOut() { }
        public void ReportProgress(string achievementId, double progress, Action<bool> callback) => callback(false);
        public void SubmitScore(string leaderboardId, long score, Action<bool> callback) => callback(false);
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
        public ISavedGameClient GetSavedGameClient() => null;
        public IEventsClient GetEventsClient() => null;
        public IQuestsClient GetQuestsClient() => null;
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static bool DebugLogEnabled;

        public static void d(string msg)
        {
            if (DebugLogEnabled) Debug.Log("[Play Games] " + msg);
        }
    }
}
