using UnityEngine.Purchasing;

namespace Alvario.Modules.Payment
{
    /// <summary>
    /// One package of premium currency from the payment config, sold in the store as PackageId.
    /// </summary>
    public class PaymentItem
    {
        public string PackageId { get; set; }
        public ProductType Type { get; set; }
        public string Tier { get; set; }

        /// <summary>
        /// Premium units of the package without its bonus.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Premium units of the package with its bonus; this is the amount shown.
        /// </summary>
        public int BonusValue { get; set; }

        public int IngameCurrency { get; set; }
        public bool IsBonusOffer { get; set; }
        public bool IsBestPrice { get; set; }

        /// <summary>
        /// The bonus as a percentage of Value, e.g. 100 with a bonus value of 120 gives 20.
        /// </summary>
        public int Discount
        {
            get { return (BonusValue - Value) * 100 / Value; }
        }
    }
}
