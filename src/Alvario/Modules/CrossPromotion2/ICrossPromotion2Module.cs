/*
 * Defines the cross-promotion module contract. Callers open or close it and pass a user id, a game
 * id and an optional reward. It reports back through events: opening, closing, page switches,
 * install availability and registered installs. The enums name its pages and a set of actions.
 */
using System;
using Alvario.Modules.Core;

namespace Alvario.Modules.CrossPromotion2
{
    public enum CrossPromotionPage
    {
        Crosspromo,
        Games,
        Mobilenews
    }

    public enum CrossPromotionAction
    {
        Close,
        GetInstalledApps,
        InstallApp,
        InstallRegistered,
        LaunchApp,
        Log,
        NavigateToURL,
        PageChanged,
        GetSeenApps,
    }

    interface ICrossPromotion2Module : IModule
    {
        void Open();
        void Close();
        /// <summary>
        /// Callers that omit customReward send 0.
        /// </summary>
        void SetGameData(int userId, int gameId, int customReward = 0);

        event Action EventClose;
        event Action EventOpen;
        event Action<CrossPromotionPage> EventPageChanged;
        event Action EventInstallAvailable;
        event Action<int> EventInstallRegistered;
    }
}
