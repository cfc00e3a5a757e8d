// Stands in for GooglePlayGames.BasicApi.Quests (the Google Play quests screen). Plain stand-in: the screen is
// only logged, and it answers as if the player closed it (UserCanceled, no quest, no milestone).
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Quests
{
    public enum QuestUiResult { UserCanceled }

    public interface IQuest { }

    public interface IQuestMilestone { }

    public class QuestsClient
    {
        public void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback)
        {
            Debug.Log("[PlayGames] quests screen shown and closed");
            if (callback != null) callback(QuestUiResult.UserCanceled, null, null);
        }
    }
}
