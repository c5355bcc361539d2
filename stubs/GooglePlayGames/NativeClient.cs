// Stand-in for the Google Play Games plugin, not the plugin: the device's client. It signs in a
// local stand-in player through its IClientImpl and records achievements, scores and events by id.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    internal class NativeClient : IPlayGamesClient, IEventsClient
    {
        readonly PlayGamesClientConfiguration mConfiguration;
        readonly IClientImpl mClientImpl;
        readonly HashSet<string> mUnlocked = new HashSet<string>();
        readonly Dictionary<string, long> mBestScores = new Dictionary<string, long>();
        readonly Dictionary<string, uint> mEvents = new Dictionary<string, uint>();
        readonly NativeQuestClient mQuests;
        readonly NativeSavedGameClient mSavedGames = new NativeSavedGameClient();
        TokenClient mTokenClient;

        internal NativeClient(PlayGamesClientConfiguration configuration, IClientImpl clientImpl)
        {
            mConfiguration = configuration;
            mClientImpl = clientImpl;
            mQuests = new NativeQuestClient(EventCount);
        }

        /// <summary>
        /// Sign-in here always succeeds and asks no one, unlike the plugin, where it can fail or be
        /// cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            mClientImpl.CreatePlatformConfiguration();
            mTokenClient = mClientImpl.CreateTokenClient("player", true);
            Logger.d("Signed in as " + mTokenClient.GetEmail());
            callback(true);
        }

        public bool IsAuthenticated() => mTokenClient != null;

        public void SignOut()
        {
            Logger.d("Signed out.");
            mTokenClient = null;
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            // Progress below 100 changes nothing here, whereas the plugin's ReportProgress also
            // reveals an achievement at 0 and moves incremental ones by steps.
            if (progress >= 100.0 && mUnlocked.Add(achievementId)) Logger.d("Achievement unlocked: " + achievementId);
            callback(IsAuthenticated());
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            if (!mBestScores.TryGetValue(leaderboardId, out long best) || score > best) mBestScores[leaderboardId] = score;
            Logger.d("Score " + score + " sent to " + leaderboardId);
            callback(IsAuthenticated());
        }

        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
            mEvents[eventId] = EventCount(eventId) + stepsToIncrement;
            Logger.d("Event " + eventId + ": " + mEvents[eventId]);
        }

        uint EventCount(string eventId) => mEvents.TryGetValue(eventId, out uint count) ? count : 0;

        /// <summary>
        /// Both Show methods print to the console here; the plugin opens Google Play Games screens.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("achievements: " + string.Join(", ", mUnlocked));
        }

        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> best in mBestScores) Console.WriteLine("leaderboard " + best.Key + ": " + best.Value);
        }

        public ISavedGameClient GetSavedGameClient()
        {
            if (!mConfiguration.EnableSavedGames) throw new InvalidOperationException("Saved games are not enabled in the configuration.");
            return mSavedGames;
        }

        public IEventsClient GetEventsClient() => this;

        public IQuestsClient GetQuestsClient() => mQuests;
    }
}
