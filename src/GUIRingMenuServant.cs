/*
 * Shows the servant panel for the selected building: busy with a remaining-time countdown, a
 * servant that can be added with the idle count, or none available. Initialize picks the state and
 * caches the assigned servant, which Update then reads once per second to refresh the countdown.
 */
using UnityEngine;

public class GUIRingMenuServant : MonoBehaviour
{
    [SerializeField]
    private GameObject objectNoServant;

    [SerializeField]
    private GameObject objectAddServant;

    [SerializeField]
    private GameObject objectHasServant;

    [SerializeField]
    private UILabel labelBoost;

    [SerializeField]
    private UILabel labelTimeRemaining;

    [SerializeField]
    private UILabel labelIdleServantCount;

    [SerializeField]
    private UISprite spriteHasServant;

    [SerializeField]
    private UISprite spriteAddServant;

    private ServantManager.Servant servant;

    private float timer;

    /// <summary>
    /// The panel is hidden when no building is selected, the building has no ID, or no servant
    /// config is available for it.
    /// </summary>
    public void Initialize()
    {
        if (GameManager.SelectedBuilding == null || !GameManager.SelectedBuilding.Data.ID.HasValue)
        {
            gameObject.SetActive(false);
            return;
        }

        ServantManager.ServantConfig servantConfig = ServantManager.GetServantConfigForBuilding(GameManager.SelectedBuilding);
        if (servantConfig == null || !servantConfig.IsAvailable)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // The boost label shows ProductionReductionInPercent with a percent sign, e.g. "20%".
        labelBoost.text = servantConfig.ProductionReductionInPercent + "%";

        servant = ServantManager.Servants.Find(obj => obj.BuildingID == GameManager.SelectedBuilding.Data.ID.Value);
        // A servant only counts as busy while TimeRemaining is above zero; an assigned servant at
        // zero falls through to the add or none states.
        if (servant != null && servant.TimeRemaining > 0)
        {
            objectHasServant.SetActive(true);
            objectNoServant.SetActive(false);
            objectAddServant.SetActive(false);

            AtlasManager.SetIconAtlas("Servant" + servantConfig.TypeID + "_busy", ref spriteHasServant);

            labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString((int)servant.TimeRemaining, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
        }
        else if (ServantManager.HasAssignableServantsForBuilding(GameManager.SelectedBuilding))
        {
            objectHasServant.SetActive(false);
            objectNoServant.SetActive(false);
            objectAddServant.SetActive(true);

            AtlasManager.SetIconAtlas("Servant" + servantConfig.TypeID, ref spriteAddServant);
            // The idle count shows how many servants are assignable to this building.
            labelIdleServantCount.text = ServantManager.GetAssignableServantCountForBuilding(GameManager.SelectedBuilding).ToString();
        }
        else
        {
            objectHasServant.SetActive(false);
            objectNoServant.SetActive(true);
            objectAddServant.SetActive(false);
        }
    }

    public void OnClickNoServant()
    {
        GameManager.GetGUIElement(typeof (GUIServantNotAvailable)).Open();
    }

    public void OnClickAddServant()
    {
        if (GameManager.SelectedBuilding == null)
        {
            return;
        }

        // Takes the first servant assignable to the selected building; if none is found, nothing
        // opens.
        ServantManager.Servant servant =
            ServantManager.Servants.Find(
                obj => ServantManager.IsServantAssignableToBuilding(obj, GameManager.SelectedBuilding));

        if (servant != null)
        {
            ((GUIServantAddToBuilding)GameManager.GetGUIElement(typeof (GUIServantAddToBuilding))).Initialize(servant);
        }
    }

    private void Update()
    {
        // timer starts at zero, so the first frame refreshes the label. After that it refreshes
        // once a second rather than every frame.
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = 1f;
            if (servant != null)
            {
                labelTimeRemaining.text = TimeAddon.ConvertSecondsToTimeString((int)servant.TimeRemaining, TimeAddon.TimeFormatOptions.HoursMinutesSeconds);
            }
        }
    }
}
