using System;

namespace Alvario.Modules.CrossPromotion2
{
    /// <summary>
    /// A promoted game the player went to install, kept until its install is registered. Hash
    /// proves that this player and game started the install.
    /// </summary>
    [Serializable]
    public class CrossPromotionInstallData
    {
        public int GameId;
        public string Hash;
        public string PackageName;
    }
}
