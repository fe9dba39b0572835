using System;
using UnityEngine;

namespace Alvario.Modules.CrossPromotion2
{
    /// <summary>
    /// Who asks for the cross promotion: player, game, reward, language, OS and store. It is
    /// handed to the web view as JSON and read for the promotion API's parameters.
    /// </summary>
    [Serializable]
    public class CrossPromotionGameData
    {
        public string UserId;
        public int GameId;
        public int CustomReward;
        public string Lang;
        public string OS;
        public string Store;

        public CrossPromotionGameData(string userId, int gameId, int customReward, string lang, string os, string store)
        {
            UserId = userId;
            GameId = gameId;
            CustomReward = customReward;
            Lang = lang;
            OS = os;
            Store = store;
        }

        public string ToJsonString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
