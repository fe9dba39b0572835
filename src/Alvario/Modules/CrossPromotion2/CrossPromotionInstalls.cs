using System;

namespace Alvario.Modules.CrossPromotion2
{
    /// <summary>
    /// The pending installs, stored in PlayerPrefs as JSON.
    /// </summary>
    [Serializable]
    public class CrossPromotionInstalls
    {
        public CrossPromotionInstallData[] CrossPromotionInstallData = new CrossPromotionInstallData[0];
    }
}
