// Part of the stand-in for the Unity engine: UnityEngine.Purchasing, a billing stand-in. Products carry the editor's fake-store data; every purchase fails unpaid unless a test allows it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum AndroidStore
	{
		GooglePlay,
		AmazonAppStore,
		CloudMoolah,
		SamsungApps,
		XiaomiMiPay,
		UDP,
		NotSpecified
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, ProductType type) : this(id, id, type)
		{
		}

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; }

		public string storeSpecificId { get; }

		public ProductType type { get; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			this.localizedPriceString = priceString;
			this.localizedTitle = title;
			this.localizedDescription = description;
			this.isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; }

		public string localizedTitle { get; }

		public string localizedDescription { get; }

		public string isoCurrencyCode { get; }

		public decimal localizedPrice { get; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			this.metadata = new ProductMetadata("$0.01", "Fake title for " + definition.id, "Fake description", "USD", 0.01m);
		}

		public ProductDefinition definition { get; }

		public ProductMetadata metadata { get; }

		/// <summary>
		/// This is always true here. Unity takes it from the store's answer for the product.
		/// </summary>
		public bool availableToPurchase
		{
			get { return true; }
		}

		public string receipt { get; internal set; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(this.receipt); }
		}

		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly List<Product> products;

		internal ProductCollection(List<Product> products)
		{
			this.products = products;
		}

		public Product[] all
		{
			get { return this.products.ToArray(); }
		}

		public Product WithID(string id)
		{
			return this.products.Find(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; }
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		/// <summary>
		/// The modules are ignored here, and each builder starts with no products.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public HashSet<ProductDefinition> products
		{
			get { return new HashSet<ProductDefinition>(this.definitions); }
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			this.definitions.RemoveAll(definition => definition.id == id);
			this.definitions.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);

		void InitiatePurchase(string productId);

		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);

		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public static class UnityPurchasing
	{
		/// <summary>Stand-in only: false (the default) makes every purchase fail unpaid; only a test sets it.</summary>
		public static bool PurchasesSucceed { get; set; }

		/// <summary>
		/// Here the listener is called before Initialize returns. Unity reports OnInitialized or
		/// OnInitializeFailed later, once the store answers.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.products)
			{
				products.Add(new Product(definition));
			}
			if (products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
		}

		private sealed class ExtensionProvider : IExtensionProvider
		{
		}

		private sealed class StoreController : IStoreController
		{
			private readonly IStoreListener listener;

			internal StoreController(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; }

			public void InitiatePurchase(string productId)
			{
				Product product = this.products.WithID(productId);
				if (product == null)
				{
					this.listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				this.InitiatePurchase(product);
			}

			public void InitiatePurchase(Product product)
			{
				if (!PurchasesSucceed)
				{
					this.listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
				// The result of ProcessPurchase is ignored, so Pending acts like Complete here.
				this.listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			/// <summary>
			/// This does nothing here. Unity finishes a purchase that ProcessPurchase left Pending.
			/// </summary>
			public void ConfirmPendingPurchase(Product product)
			{
			}
		}
	}
}
