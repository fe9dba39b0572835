/*
 * Popup with four toggles backed by static flags, so the choices persist across openings and
 * GUIGuildMessages.Awake can reset them. Open copies the flags into the toggles. OnClickSave
 * copies them back, rebuilds GuildManager.LogMessagesFilter and reloads the guild logs from page
 * 1.
 */
using UnityEngine;

public class GUIGuildMessageFilter : GUIBase
{
    [SerializeField]
    private UIToggle toggleFilterA;

    [SerializeField]
    private UIToggle toggleFilterB;

    [SerializeField]
    private UIToggle toggleFilterC;

    [SerializeField]
    private UIToggle toggleFilterD;

    public static bool FilterA { get; set; }

    public static bool FilterB { get; set; }

    public static bool FilterC { get; set; }

    public static bool FilterD { get; set; }

    public void OnClickSave()
    {
        FilterA = toggleFilterA.value;
        FilterB = toggleFilterB.value;
        FilterC = toggleFilterC.value;
        FilterD = toggleFilterD.value;
        // Each unticked category adds its event keys, so the list holds the keys of every
        // switched-off category; with all four ticked it ends empty.
        GuildManager.LogMessagesFilter.Clear();
        if (!FilterC)
        {
            GuildManager.LogMessagesFilter.Add("donation");
            GuildManager.LogMessagesFilter.Add("storageToPoints");
        }
        if (!FilterA)
        {
            GuildManager.LogMessagesFilter.Add("join");
            GuildManager.LogMessagesFilter.Add("leave");
            GuildManager.LogMessagesFilter.Add("rankChange");
            GuildManager.LogMessagesFilter.Add("kick");
        }
        if (!FilterB)
        {
            GuildManager.LogMessagesFilter.Add("expenditure");
        }
        if (!FilterD)
        {
            GuildManager.LogMessagesFilter.Add("contestStart");
            GuildManager.LogMessagesFilter.Add("constestEnd");
            GuildManager.LogMessagesFilter.Add("storageToContest");
        }
        if ((FilterA && FilterB) && (FilterC && FilterD))
        {
            GuildManager.LogMessagesFilter.Clear();
        }
        
        //Refreshing logs
        GUIGuildMessages.RefreshGuildLogs();
        Close();
    }

    public override void Open()
    {
        base.Open();
        toggleFilterA.value = FilterA;
        toggleFilterB.value = FilterB;
        toggleFilterC.value = FilterC;
        toggleFilterD.value = FilterD;
    }
}
