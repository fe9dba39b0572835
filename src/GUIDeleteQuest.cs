/// <summary>
/// Confirms aborting either a trading quest or a pony ride. Each Initialize overload stores its
/// target and shows the matching icon. OnClickDelete chooses which abort request to send from the
/// current game state, not from the overload that was used.
/// </summary>
public class GUIDeleteQuest : GUIBase
{
    [UnityEngine.SerializeField]
    private UISprite spriteIcon;

    [UnityEngine.SerializeField]
    private UISprite spriteRideIcon;

    [UnityEngine.SerializeField]
    private UILabel labelDescription;

    private TradingManager.Customer quest { get; set; }
    private PonyManager.Customer ride { get; set; }

    public void Initialize(TradingManager.Customer quest)
    {
        this.Open();

        this.quest = quest;

        this.spriteIcon.gameObject.SetActive(true);
        this.spriteRideIcon.gameObject.SetActive(false);
        this.labelDescription.text = TranslationManager.GetTranslation("popup_questabort_desc");

        // Uses the first item's ID for the icon, so the quest needs at least one item.
        AtlasManager.SetIconAtlas("Icon_" + quest.Items[0].ItemID, ref this.spriteIcon);
    }

    public void Initialize(PonyManager.Customer ride)
    {
        this.Open();

        this.ride = ride;

        this.spriteIcon.gameObject.SetActive(false);
        this.spriteRideIcon.gameObject.SetActive(true);
        this.labelDescription.text = TranslationManager.GetTranslation("ponyBoard_questabort_desc");

        this.spriteRideIcon.spriteName = "Ponyride_" + ride.Ponytour.TourLevel;
    }

    public void OnClickDelete()
    {
        // In the Trading state the stored quest is sent; in any other state the stored ride is.
        if (GameManager.ActualGameState == GameManager.GameState.Trading)
        {
            TradingManager.DeleteQuestRequest(this.quest);
        }
        else
        {
            PonyManager.DeleteQuestRequest(this.ride);
        }
        
        this.Close();
    }
}
