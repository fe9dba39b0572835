/*
 * Popup for finishing a task's cooldown with coins. Initialize fills the cost and timer labels but
 * does not open the window. OnClickFinish checks the player's coins, sends the skip only while
 * more than one second remains, and otherwise shows a warning. Closing goes through GameManager,
 * and Close also tells TaskManager to close its task window.
 */
using Alvario.Languages;
using UnityEngine;

public class GUISkipTaskCooldown : GUIBase
{
    [SerializeField]
    private UILabel labelCost;
    [SerializeField]
    private UILabel labelTimer;

    private TaskManager.Task data { get; set; }

    private int cost { get; set; }

    public void Initialize(TaskManager.Task task, int cost)
    {
        this.labelCost.text = cost.ToString("N0", LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage));
        // StartTime is cut to whole seconds and shown as hours, minutes and seconds.
        this.labelTimer.text = TimeAddon.ConvertSecondsToTimeString((int)task.StartTime, TimeAddon.TimeFormatOptions.HoursMinutesSeconds, false);

        this.data = task;
        this.cost = cost;
    }

    public void OnClickFinish()
    {
        // Compares coins against the cost stored by Initialize.
        if (GameManager.Player.Coins >= this.cost)
        {
            // With one second or less left, a warning is shown instead of the request; the window
            // closes in both cases.
            if (this.data.StartTime > 1f)
            {
                TaskManager.SkipTaskCooldownRequest(this.data);
            }
            else
            {
                PopupManager.NewPopup(TranslationManager.GetTranslation("warning_timerBelowZero"), TranslationManager.GetTranslation("Okay"));
            }
            this.OnClickClose();
        }
        else
        {
            // With too few coins, this window stays open and the currency popup opens.
            GameManager.GetGUIElement(typeof(GUINotEnoughCurrency)).Open();
        }
    }

    /// <summary>
    /// Closes through GameManager, not by calling Close directly.
    /// </summary>
    public void OnClickClose()
    {
        GameManager.CloseOpenWindow(false);
    }

    /// <summary>
    /// Tells TaskManager to close its task window before the base close.
    /// </summary>
    public override void Close()
    {
        TaskManager.CloseTaskWindow();
        base.Close();
    }

    /// <summary>
    /// On resume from pause, closes the window the same way as the close button.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            this.OnClickClose();
        }
    }
}
