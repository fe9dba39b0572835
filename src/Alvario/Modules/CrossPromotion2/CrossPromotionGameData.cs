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
        [SerializeField]
        private string userId;
        [SerializeField]
        private int gameId;
        [SerializeField]
        private int customReward;
        [SerializeField]
        private string lang;
        [SerializeField]
        private string os;
        [SerializeField]
        private string store;

        public string UserId { get { return userId; } }
        public int GameId { get { return gameId; } }
        public string Lang { get { return lang; } }
        public string OS { get { return os; } }
        public string Store { get { return store; } }

        public CrossPromotionGameData(string userId, int gameId, int customReward, string lang, string os, string store)
        {
            this.userId = userId;
            this.gameId = gameId;
            this.customReward = customReward;
            this.lang = lang;
            this.os = os;
            this.store = store;
        }

        public string ToJsonString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
