/*
 * Finds which configured icon atlas contains a sprite name and applies both to an NGUI UISprite;
 * the constants are sprite names and name fragments for callers to use. Both static methods reach
 * iconAtlases through the instance set in Awake, so Awake must have run first.
 */
using UnityEngine;

public class AtlasManager : MonoBehaviour
{
    [SerializeField]
    private UIAtlas[] iconAtlases;

    private static AtlasManager instance;

    public const string MoneySymbolName = "upcoin";
    public const string DiamondSymbolName = "Diamant";
    public const string ExperienceSymbolName = "Level";
    public const string TimeSymbolName = "time";
    public const string ItemSymbolName = "Icon_";
    public const string BuildingSymbolName = "Icon_b_";
    public const string AnimalSymbolName = "Icon_a_";
    public const string ToolboxSymbolName = "Icon_t_";
    public const string PonySymbolName = "Icon_p_";
    public const string CustomerSymbolName = "Kunde_";
    public const string ServantSymbolName = "Servant";
    public const string GuildKudosSymbolName = "Gilden_Kudos_Icon";
    public const string GuildXPSymbolName = "GuildXP_Icon";

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// On a match it sets the atlas and the name and returns the atlas. When no atlas holds the
    /// name, the sprite keeps its current atlas, its name is cleared and null is returned.
    /// </summary>
    public static UIAtlas SetIconAtlas(string spriteName, ref UISprite sprite)
    {
        UIAtlas iconAtlas = GetIconAtlas(spriteName);
        if (iconAtlas != null)
        {
            sprite.atlas = iconAtlas;
            sprite.spriteName = spriteName;
            return iconAtlas;
        }
        else
        {
            sprite.spriteName = string.Empty;
        }

        return null;

    }

    /// <summary>
    /// Linear search in array order on every call; when several atlases hold the name, the first
    /// one listed wins.
    /// </summary>
    public static UIAtlas GetIconAtlas(string spriteName)
    {
        foreach (UIAtlas iconAtlas in instance.iconAtlases)
        {
            if (iconAtlas.spriteList.Exists(obj => obj.name == spriteName))
            {
                return iconAtlas;
            }
        }

        return null;
    }
}
