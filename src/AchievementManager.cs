/*
 * Keeps the achievement list and a queue of achievements that are unlocked but not yet delivered.
 * Initialize only issues a request through NetworkRequests. InitializeCallback takes a list, sends
 * Play Games unlocks for it, stores it, queues undelivered unlocks and switches the type 1
 * building to its finished display when the queue is non-empty. Each EarnAchievements call reports
 * the front of that queue to the server. The two GetOnly methods are filtered views over the
 * stored list.
 */
using GooglePlayGames;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake and null until then; the static achievement logic below does not use it.
    /// </summary>
    private static AchievementManager instance;

    public static AchievementManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// An entry counts as finished when CurrentAmount reaches GoalAmount, and is queued for
    /// delivery while Unlocked is true and Delivered is false. It is mirrored to Play Games only
    /// when its GoogleID is non-empty.
    /// </summary>
    public class Achievement
    {
        public string Name;
        public int Level;
        public string Type;
        public int ID;
        public int CurrentAmount;
        public int GoalAmount;
        public int DiamondReward;
        public int MoneyReward;
        public int EXPReward;
        public bool Unlocked;
        public bool Delivered;
        public string GoogleID;
        public string SteamID;
    }

    /// <summary>
    /// Null until InitializeCallback runs, so neither GetOnly method may be called before that.
    /// </summary>
    public static List<Achievement> Achievements { get; private set; }
    /// <summary>
    /// Created by the first InitializeCallback and kept afterwards; EarnAchievements takes entries
    /// from the front.
    /// </summary>
    public static List<Achievement> EarnedAchievements;

    [SerializeField] private AudioClip GotAchievementSound;
    public AudioClip AchievementSound
    {
        get
        {
            return GotAchievementSound;
        }
    }

    public static void Initialize()
    {
        NetworkRequests.GetAchievements();
    }

    public static void InitializeCallback(List<Achievement> achievements)
    {
        // Play Games unlocks go out for the incoming list before it replaces Achievements.
        UnlockExternalAchievements(achievements);

        Achievements = achievements;

        if (EarnedAchievements == null)
        {
            EarnedAchievements = new List<Achievement>();
        }

        // Unlocked but undelivered entries are queued for EarnAchievements. The queue is kept
        // across calls, not rebuilt; an entry already queued is not queued twice.
        foreach (Achievement a in Achievements)
        {
            if (a.Unlocked && !a.Delivered && !EarnedAchievements.Exists(obj => obj.ID == a.ID))
            {
                EarnedAchievements.Add(a);
            }
        }

        if(EarnedAchievements != null && EarnedAchievements.Count > 0)
        {
            // The type 1 building is cast to BuildingMain so its finished display can be switched
            // on whenever anything is queued.
            Building mainBuilding = BuildingManager.Buildings.Find(obj => obj.Data.Type == 1);
            if(mainBuilding != null)
            {
                ((BuildingMain)mainBuilding).SetFinishedDisplay(true);
            }
        }
    }

    /// <summary>
    /// Each call sends Play Games unlocks again for everything still queued, then reports only the
    /// front entry to the server and removes it, so a queue of three needs three calls. A front
    /// entry that is null, locked or already delivered stays in place and nothing is sent.
    /// </summary>
    public static void EarnAchievements()
    {
        if (EarnedAchievements != null && EarnedAchievements.Count > 0)
        {
            UnlockExternalAchievements(EarnedAchievements);

            if (EarnedAchievements[0] != null && EarnedAchievements[0].Unlocked && !EarnedAchievements[0].Delivered)
            {
                NetworkRequests.EarnAchievement(EarnedAchievements[0].ID);
                EarnedAchievements.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Assumes entries that share a Name sit next to each other. For each run of equal Names it
    /// keeps only the first entry still below its goal. Example: [A 10/10, A 4/20, A 0/50, B 5/5]
    /// gives [A 4/20]; B adds nothing because its only entry is complete.
    /// </summary>
    public static List<Achievement> GetOnlyNextAchievements()
    {
        List<Achievement> achievementList = new List<Achievement>();

        string name = string.Empty;
        // True once the current run of equal Names has contributed its entry.
        bool unlocked = false;
        for (int i = 0; i < Achievements.Count; i++)
        {
            if (name != Achievements[i].Name)
            {
                unlocked = false;
                name = Achievements[i].Name;
            }
            if(!unlocked && Achievements[i].CurrentAmount < Achievements[i].GoalAmount)
            {
                unlocked = true;
                achievementList.Add(Achievements[i]);
            }
        }

        return achievementList;
    }

    /// <summary>
    /// Completion is judged only by the amounts; Unlocked and Delivered are not consulted.
    /// </summary>
    public static List<Achievement> GetOnlyFinishedAchievements()
    {
        List<Achievement> achievementList = Achievements.FindAll(obj => (obj.CurrentAmount >= obj.GoalAmount));

        return achievementList;
    }

    /// <summary>
    /// Only Unlocked entries are handled. While signed in to Play Games, each one with a non-empty
    /// GoogleID is unlocked there with no callback. While not signed in, a sign-in through
    /// GameManager's callback is started instead, once per unlocked entry, and nothing is unlocked
    /// on that pass.
    /// </summary>
    static void UnlockExternalAchievements(List<Achievement> achievements)
    {
        foreach (Achievement achievement in achievements)
        {
            if (achievement.Unlocked)
            {
                if (PlayGamesPlatform.Instance.IsAuthenticated() && !achievement.GoogleID.Equals(string.Empty))
                {
                    Debug.Log("Unlock Google Achievement #" + achievement.GoogleID);
                    PlayGamesPlatform.Instance.UnlockAchievement(achievement.GoogleID, null);
                }
                else if (!PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    PlayGamesPlatform.Instance.Authenticate(GameManager.instance.GooglePlayGamesSignInCallback, false);
                }
            }
        }
    }

    void Awake()
    {
        instance = this;
    }
}
