// Stand-in for the Google Play Games plugin, not the plugin: quests read from quests.txt beside
// the program (from this folder). Each line: quest id, the event its milestone counts, the count
// needed, and the reward data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GooglePlayGames.BasicApi.Quests;

namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestUiResult
    {
        UserRequestsQuestAccepting,
        UserRequestsMilestoneClaiming,
        UserCanceled
    }

    public enum QuestAcceptStatus
    {
        Success
    }

    public enum QuestClaimMilestoneStatus
    {
        Success
    }

    public interface IQuest
    {
        string Id { get; }
    }

    public interface IQuestMilestone
    {
        byte[] CompletionRewardData { get; }
    }

    public interface IQuestsClient
    {
        void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback);

        void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback);

        void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback);
    }
}

namespace GooglePlayGames.Native
{
    internal class NativeQuestClient : IQuestsClient
    {
        /// <summary>A quest with its one milestone.</summary>
        class Quest : IQuest, IQuestMilestone
        {
            public string Id { get; set; }
            public byte[] CompletionRewardData { get; set; }
            internal string eventId;
            internal uint needed, countAtAccept;
            internal bool accepted, claimed;
        }

        readonly List<Quest> mQuests = new List<Quest>();
        readonly Func<string, uint> mEventCount;

        internal NativeQuestClient(Func<string, uint> eventCount)
        {
            mEventCount = eventCount;
            // Quests are read once from a local file here, not fetched from the service as in the
            // plugin.
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "quests.txt")))
            {
                string[] fields = line.Split(' ', 4);
                mQuests.Add(new Quest { Id = fields[0], eventId = fields[1], needed = uint.Parse(fields[2]), CompletionRewardData = Encoding.UTF8.GetBytes(fields[3]) });
            }
        }

        bool Completed(Quest q) => q.accepted && mEventCount(q.eventId) - q.countAtAccept >= q.needed;

        /// <summary>
        /// The choice is made by code here: the first completed, unclaimed quest is offered for
        /// claiming, else the first unaccepted one for accepting. The plugin shows a quest screen
        /// where the player chooses.
        /// </summary>
        public void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback)
        {
            Quest q = mQuests.Find(x => Completed(x) && !x.claimed);
            if (q != null) callback(QuestUiResult.UserRequestsMilestoneClaiming, q, q);
            else if ((q = mQuests.Find(x => !x.accepted)) != null) callback(QuestUiResult.UserRequestsQuestAccepting, q, null);
            else callback(QuestUiResult.UserCanceled, null, null);
        }

        public void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback)
        {
            Quest q = (Quest)quest;
            q.accepted = true;
            q.countAtAccept = mEventCount(q.eventId);
            OurUtils.Logger.d("Quest accepted: " + q.Id);
            callback(QuestAcceptStatus.Success, q);
        }

        public void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback)
        {
            Quest q = (Quest)milestone;
            q.claimed = true;
            OurUtils.Logger.d("Milestone claimed: " + q.Id);
            callback(QuestClaimMilestoneStatus.Success, q, q);
        }
    }
}
