// Stands in for a sign-in service (player accounts and achievements). No one is ever signed in:
// every sign-in answers "not signed in", and achievements are not unlocked.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// The sign-in service. Sign-ins always end as cancelled, so the player stays signed out.
    /// </summary>
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        private SignInStatus status = SignInStatus.Canceled;

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        /// <summary>Whether a player is signed in.</summary>
        public bool IsAuthenticated()
        {
            return status == SignInStatus.Success;
        }

        /// <summary>
        /// Signs the player in and reports whether that worked: here it never does.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            status = SignInStatus.Canceled;
            callback(IsAuthenticated());
        }

        /// <summary>
        /// Unlocks an achievement for the signed-in player; without one it reports failure.
        /// </summary>
        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        /// <summary>Shows the achievements screen: there is none without a signed-in player.</summary>
        public void ShowAchievementsUI()
        {
        }
    }
}
