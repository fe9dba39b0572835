/// <summary>
/// Opens the shop on its animals tab and closes this popup when the player confirms.
/// </summary>
public class GUIEmptyStable : GUIBase
{
    public void OnClickYes()
    {
        ShopManager.Initialize(ShopManager.ShopTab.Animals);
        this.Close();
    }
}
