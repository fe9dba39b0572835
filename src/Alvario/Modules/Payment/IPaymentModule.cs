using System;
using System.Collections.Generic;
using Alvario.Modules.Core;
using UnityEngine.Purchasing;

namespace Alvario.Modules.Payment
{
    public delegate void PaymentCallback();
    public delegate void PaymentPurchaseCallback(Product product);
    public delegate void PaymentErrorCallback(string msg);

    /// <summary>
    /// Purchasing module built on UnityEngine.Purchasing, covering product lookup, unit pricing,
    /// restoring purchases and purchase events.
    /// </summary>
    public interface IPaymentModule : IModule
    {
        /// <summary>
        /// Occurs when an error (e.g. initializing or purchasing)
        /// </summary>
        event PaymentErrorCallback OnError;

        /// <summary>
        /// Occurs when a purchase is triggered
        /// </summary>
        event PaymentPurchaseCallback OnPurchase;
        
        /// <summary>
        /// Occurs when the IAP payment system is initialized
        /// </summary>
        event PaymentCallback OnPaymentInitialized;
        
        /// <summary>
        /// Occurs when a purchase is successfully processed
        /// </summary>
        event PaymentPurchaseCallback OnPaymentSuccessfully;
        
        /// <summary>
        /// Occurs when a product is restored by the user
        /// </summary>
        event PaymentPurchaseCallback OnProductRestored;

        /// <summary>
        /// Occurs when a purchase is canceled by the user
        /// </summary>
        event PaymentCallback OnUserCanceled;
        
        /// <summary>
        /// Indicating if IAP has been initialized
        /// </summary>
        /// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
        bool IsInitialized { get; }


        /// <summary>
        /// Initialize this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Sets the payment items.
        /// </summary>
        void SetPaymentItems(ICollection<PaymentItem> items);
        
        /// <summary>
        /// Returns a list of current payment items
        /// </summary>
        List<PaymentItem> GetPaymentItems();
        
        /// <summary>
        /// Looks up the Unity IAP product for a package id.
        /// </summary>
        Product GetProduct(string packageId);
        
        /// <summary>
        /// Kept only so older callers still compile; new code calls GetPricePerPremium.
        /// </summary>
        [Obsolete("Use GetPricePerPremium instead")]
        float GetPricePerCoin();
        
        /// <summary>
        /// Calculates the price of a premium unit
        /// </summary>
        /// <returns>Price of a premium unit</returns>
        float GetPricePerPremium();

        /// <summary>
        /// Calculates the price of an PD
        /// </summary>
        /// <param name="refItem">The reference item</param>
        decimal GetPricePerIngameUnit(PaymentItem refItem);

        /// <summary>
        /// Calculates the price of 100 PDs
        /// </summary>
        /// <param name="refItem">The reference item</param>
        decimal GetPricePer100IngameUnit(PaymentItem refItem);

        /// <summary>
        /// Purchase the item with given packageId.
        /// </summary>
        /// <param name="packageId">Package id.</param>
        void Purchase(string packageId);

        /// <summary>
        /// Restore previous purchases.
        /// </summary>
        void RestorePurchases();
        
        /// <summary>
        /// Sets the player identifier.
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        void SetPlayerId(long playerId);
        
        /// <summary>
        /// Sets the payment url.
        /// </summary>
        /// <param name="url">URL.</param>
        void SetPaymentUrl(string url);

        /// <summary>
        /// Tells the module which Android store the build targets.
        /// </summary>
        void SetAndroidStore(AndroidStore store);

        void SetGameId(int id);

        void SetServerId(int id);

        /// <summary>
        /// Gives the currency symbol for the player's locale, for showing beside prices.
        /// </summary>
        string GetLocalizedCurrencySymbol();

        /// <summary>
        /// Marks the given product's transaction as finished once the game has handled it.
        /// </summary>
        void SetTransactionAsFinished(Product e);
    }
}
