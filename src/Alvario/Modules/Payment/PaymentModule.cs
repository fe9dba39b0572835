using System.Collections.Generic;
using Alvario.Languages;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Alvario.Modules.Payment
{
    /// <summary>
    /// Sells the payment items through UnityEngine.Purchasing. The store's answers become the
    /// module's events; the premium currency itself is granted by the game server, never here.
    /// </summary>
    public class PaymentModule : IPaymentModule, IStoreListener
    {
        public event PaymentErrorCallback OnError;
        public event PaymentPurchaseCallback OnPurchase;
        public event PaymentCallback OnPaymentInitialized;
        public event PaymentPurchaseCallback OnPaymentSuccessfully;
        public event PaymentPurchaseCallback OnProductRestored;
        public event PaymentCallback OnUserCanceled;

        private List<PaymentItem> _paymentItems = new List<PaymentItem>();
        private IStoreController _storeController;
        private long _playerId;
        private string _paymentUrl;
        private AndroidStore _androidStore;
        private int _gameId;
        private int _serverId;

        public bool IsInitialized
        {
            get { return _storeController != null; }
        }

        #region Module

        public void OnRegister()
        {
        }

        public void OnGameInitialized()
        {
        }

        public void Dispose()
        {
        }

        #endregion

        #region Items and products

        /// <summary>
        /// Registers every payment item with the store as its product.
        /// </summary>
        public void Initialize()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (PaymentItem item in _paymentItems)
            {
                builder.AddProduct(item.PackageId, item.Type);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// The store only knows the products it was initialized with, so new items initialize it
        /// again.
        /// </summary>
        public void SetPaymentItems(ICollection<PaymentItem> items)
        {
            _paymentItems = new List<PaymentItem>(items);
            Initialize();
        }

        public List<PaymentItem> GetPaymentItems()
        {
            return _paymentItems;
        }

        public Product GetProduct(string packageId)
        {
            return _storeController.products.WithID(packageId);
        }

        #endregion

        #region Prices

        public float GetPricePerCoin()
        {
            return GetPricePerPremium();
        }

        /// <summary>
        /// Taken from the first payment item: its price divided by its premium units.
        /// </summary>
        public float GetPricePerPremium()
        {
            PaymentItem item = _paymentItems[0];
            return (float)GetProduct(item.PackageId).metadata.localizedPrice / item.Value;
        }

        public decimal GetPricePerIngameUnit(PaymentItem refItem)
        {
            return GetProduct(refItem.PackageId).metadata.localizedPrice / refItem.IngameCurrency;
        }

        public decimal GetPricePer100IngameUnit(PaymentItem refItem)
        {
            return GetPricePerIngameUnit(refItem) * 100;
        }

        public string GetLocalizedCurrencySymbol()
        {
            return LanguageHelper.GetDefaultCultureInfo(Application.systemLanguage).NumberFormat.CurrencySymbol;
        }

        #endregion

        #region Purchases

        /// <summary>
        /// Tells the game a purchase starts, then asks the store. The answer comes back through
        /// ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void Purchase(string packageId)
        {
            Product product = GetProduct(packageId);
            if (OnPurchase != null)
                OnPurchase(product);

            _storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// Consumables only: nothing stays with the store to be restored.
        /// </summary>
        public void RestorePurchases()
        {
        }

        /// <summary>
        /// The game calls this once its server has handled the purchase.
        /// </summary>
        public void SetTransactionAsFinished(Product e)
        {
            _storeController.ConfirmPendingPurchase(e);
        }

        #endregion

        #region Settings

        public void SetPlayerId(long playerId)
        {
            _playerId = playerId;
        }

        public void SetPaymentUrl(string url)
        {
            _paymentUrl = url;
        }

        public void SetAndroidStore(AndroidStore store)
        {
            _androidStore = store;
        }

        public void SetGameId(int id)
        {
            _gameId = id;
        }

        public void SetServerId(int id)
        {
            _serverId = id;
        }

        #endregion

        #region Store answers

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            if (OnPaymentInitialized != null)
                OnPaymentInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (OnError != null)
                OnError(error.ToString());
        }

        /// <summary>
        /// The store was paid. The purchase stays pending until SetTransactionAsFinished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (OnPaymentSuccessfully != null)
                OnPaymentSuccessfully(e.purchasedProduct);

            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            if (failureReason == PurchaseFailureReason.UserCancelled)
            {
                if (OnUserCanceled != null)
                    OnUserCanceled();
            }
            else if (OnError != null)
            {
                OnError(failureReason.ToString());
            }
        }

        #endregion
    }
}
