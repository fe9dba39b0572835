/*
 * Runs the daily login bonus popup as three screens shown one at a time: a start screen with day
 * and player level, a slot screen with two spinning reels, and a reward screen. ShowSlotScreen
 * builds one widget per prize and per multiplier from DailyLoginBonusManager. It hands each list
 * to a GUIDailyLoginBonusSlotmachine together with the index flagged as final. StopSlotMachine
 * tells both reels to settle, then requests the reward after a fixed delay. The isRewarded flag
 * links the screens and Close, so closing before the reward screen still sends the reward request.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.Languages;
using Object = UnityEngine.Object;

public class GUIDailyLoginBonus : GUIBase
{
    [SerializeField]
    private GameObject screenStart;

    [SerializeField]
    private GameObject screenSlot;

    [SerializeField]
    private GameObject screenReward;

    [SerializeField]
    private UILabel labelDay;

    [SerializeField]
    private UILabel labelLevel;

    [SerializeField]
    private GUIDailyLoginBonusSlotmachine slotmachineItems;

    [SerializeField]
    private GUIDailyLoginBonusSlotmachine slotmachineMultiplier;

    [SerializeField]
    private UISprite spriteSlotmachineItemPrefab;

    [SerializeField]
    private UILabel labelSlotmachineMultiplierPrefab;

    [SerializeField]
    private ParticleSystem particleReward;

    [SerializeField]
    private UILabel labelDiamondRewardDesc;

    [SerializeField]
    private UISprite spriteRewardIcon;

    [SerializeField]
    private UILabel labelRewardAmount;

    [SerializeField]
    private UIButton buttonStopSlotmachine;

    [SerializeField]
    private AudioClip soundReward;

    /// <summary>
    /// Widgets instantiated by ShowSlotScreen. Both lists stay null until the slot screen is first
    /// shown, and Close destroys and clears them.
    /// </summary>
    private List<UIWidget> spriteSlotmachineItems;
    private List<UIWidget> labelSlotmachineMultipliers;
    
    /// <summary>
    /// Starts true so a Close before any start screen sends no reward request; ShowStartScreen sets
    /// it false and ShowRewardScreen sets it back to true.
    /// </summary>
    private bool isRewarded = true;

    public override void Open()
    {
        // Returning here keeps a second Open from resetting an already visible popup to the start
        // screen and clearing isRewarded.
        if (this.gameObject.activeSelf)
        {
            return;
        }

        base.Open();

        this.ShowStartScreen();
    }

    public override void Close()
    {
        if (this.gameObject.activeSelf)
        {
            // Leaving without reaching the reward screen still claims the day's reward through the
            // manager.
            if (!this.isRewarded)
            {
                DailyLoginBonusManager.GetRewardRequest();
            }
        }

        // The null checks cover a close before the slot screen ever ran; clearing lets the next
        // ShowSlotScreen start from fresh lists.
        if (this.spriteSlotmachineItems != null)
        {
            this.spriteSlotmachineItems.ForEach(Destroy);
            this.spriteSlotmachineItems.Clear();
        }

        if (this.labelSlotmachineMultipliers != null)
        {
            this.labelSlotmachineMultipliers.ForEach(Destroy);
            this.labelSlotmachineMultipliers.Clear();
        }

        base.Close();
    }

    public void ShowStartScreen()
    {
        this.screenStart.SetActive(true);
        this.screenSlot.SetActive(false);
        this.screenReward.SetActive(false);

        this.labelDay.text = DailyLoginBonusManager.DayNumber.ToString();
        // With no player loaded the level shows as "0".
        this.labelLevel.text = GameManager.Player != null ? GameManager.Player.Level.ToString() : "0";

        this.isRewarded = false;
    }

    public void ShowSlotScreen()
    {
        // With no prizes or no multipliers there is nothing to spin, so the reward is requested at
        // once and the screens are left as they were.
        if (DailyLoginBonusManager.Prizes == null || DailyLoginBonusManager.Prizes.Count <= 0 || DailyLoginBonusManager.Multipliers == null || DailyLoginBonusManager.Multipliers.Count <= 0)
        {
            DailyLoginBonusManager.GetRewardRequest();
            return;
        }

        this.screenStart.SetActive(false);
        this.screenSlot.SetActive(true);
        this.screenReward.SetActive(false);

        // Re-enabled on each spin because StopSlotMachineCoroutine disables it.
        this.buttonStopSlotmachine.isEnabled = true;

        if (DailyLoginBonusManager.Prizes != null)
        {
            this.spriteSlotmachineItems = new List<UIWidget>();

            // Stays 0 when no prize is flagged final; if several are flagged the last wins, e.g.
            // flags on indices 2 and 5 give 5.
            int finalRewardIndex = 0;

            for (int i = 0; i < DailyLoginBonusManager.Prizes.Count; i++)
            {
                DailyLoginBonusManager.Prize prize = DailyLoginBonusManager.Prizes[i];

                UISprite itemImage = Object.Instantiate(this.spriteSlotmachineItemPrefab.gameObject).GetComponent<UISprite>();
                itemImage.transform.parent = this.slotmachineItems.transform;
                // Setting transform.parent keeps the world scale, so the local scale is reset to
                // fit the reel.
                itemImage.transform.localScale = Vector3.one;
                AtlasManager.SetIconAtlas(GetSpriteName(prize.RewardID), ref itemImage);

                if (prize.IsFinalReward)
                {
                    finalRewardIndex = i;
                }

                this.spriteSlotmachineItems.Add(itemImage);
            }

            // The reel spaces these elements evenly round a full turn and later settles on this
            // index.
            this.slotmachineItems.Initialize(this.spriteSlotmachineItems, finalRewardIndex);
        }
        else
        {
            Debug.LogError("Prizes is null");
        }

        if (DailyLoginBonusManager.Multipliers != null)
        {
            this.labelSlotmachineMultipliers = new List<UIWidget>();

            int finalRewardIndex = 0;

            for (int i = 0; i < DailyLoginBonusManager.Multipliers.Count; i++)
            {
                DailyLoginBonusManager.Multiplier multiplier = DailyLoginBonusManager.Multipliers[i];

                UILabel itemLabel = Object.Instantiate(this.labelSlotmachineMultiplierPrefab.gameObject).GetComponent<UILabel>();
                itemLabel.transform.parent = this.slotmachineMultiplier.transform;
                itemLabel.transform.localScale = Vector3.one;
                itemLabel.text = multiplier.Value;

                if (multiplier.IsFinalReward)
                {
                    finalRewardIndex = i;
                }

                this.labelSlotmachineMultipliers.Add(itemLabel);
            }

            this.slotmachineMultiplier.Initialize(this.labelSlotmachineMultipliers, finalRewardIndex);
        }
        else
        {
            Debug.LogError("Multipliers is null");
        }
    }

    public void StopSlotMachine()
    {
        // Ignores further presses once either reel is settling, so the coroutine starts once per
        // spin.
        if (this.slotmachineItems.EndSlotMachine || this.slotmachineMultiplier.EndSlotMachine)
        {
            return;
        }

        this.StartCoroutine(this.StopSlotMachineCoroutine());
    }

    public void ShowRewardScreen()
    {
        this.screenStart.SetActive(false);
        this.screenSlot.SetActive(false);
        this.screenReward.SetActive(true);

        AudioManager.PlaySound(this.soundReward, 1f);
        this.particleReward.Play();

        this.isRewarded = true;

        // A day number of 0 or less gets the plain text; otherwise the number replaces
        // %%VARIABLE%% in the translated countdown text.
        if (DailyLoginBonusManager.DayNumber <= 0)
        {
            this.labelDiamondRewardDesc.text = TranslationManager.GetTranslation("dailyLoginBonus_reward_diamondRewarded");
        }
        else
        {
            this.labelDiamondRewardDesc.text = TranslationManager.GetTranslation("dailyLoginBonus_reward_diamondInDays").Replace("%%VARIABLE%%", DailyLoginBonusManager.DayNumber.ToString());
        }

        DailyLoginBonusManager.Prize finalReward = DailyLoginBonusManager.Prizes.Find(obj => obj.IsFinalReward);
        if (finalReward != null)
        {
            AtlasManager.SetIconAtlas(GetSpriteName(finalReward.RewardID), ref this.spriteRewardIcon);
            // The amount is grouped in the system language's culture, e.g. 12500 becomes "x
            // 12,500" under an English culture.
            this.labelRewardAmount.text = "x " + finalReward.Amount.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        }
        else
        {
            Debug.LogError("Prize is null");
        }
    }

    private IEnumerator<WaitForSeconds> StopSlotMachineCoroutine()
    {
        // Disabling the button first blocks repeat presses during the wait.
        this.buttonStopSlotmachine.isEnabled = false;
        this.slotmachineItems.EndSlotMachine = true;
        this.slotmachineMultiplier.EndSlotMachine = true;

        // The delay gives both reels time to slow down and stop before the reward request goes
        // out.
        yield return new WaitForSeconds(2.75f);

        DailyLoginBonusManager.GetRewardRequest();
    }

    private string GetSpriteName(int rewardID)
    {
        // Reward IDs 0 and -1 map to fixed sprite names; any other ID becomes "Icon_" plus the
        // number, e.g. 17 gives "Icon_17".
        switch (rewardID)
        {
            case 0:
                return "upcoin";

            case -1:
                return "Diamant";

            default:
                return "Icon_" + rewardID;
        }
    }
}
