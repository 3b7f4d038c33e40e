// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that initializes at once with
// the products it is given and answers every purchase unpaid (failed), and the IAP button that
// asks it for its product. Only a test may set StandIn.Store.AnswersPaid to have it answer
// paid; nothing is bought or charged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
	public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>Store-specific product ids.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var store in stores) ids[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The first store id given is taken whatever the platform, unlike Unity IAP, which
			// uses the id for the store it is running on.
			products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.Select(p => p.Value).DefaultIfEmpty(id).First()));
			return this;
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(decimal price, string currency) { localizedPrice = price; isoCurrencyCode = currency; }
		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here, unlike Unity IAP, where it depends on what the store reports for the
		/// product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		internal ProductCollection(List<Product> all) { this.all = all; }
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; private set; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}
	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	/// <summary>A shop button: a click asks the store for its product; the store's answer
	/// reaches onPurchaseComplete or onPurchaseFailed.</summary>
	public class IAPButton : MonoBehaviour
	{
		[Serializable] public class OnPurchaseCompletedEvent : UnityEngine.Events.UnityEvent<Product> { }
		[Serializable] public class OnPurchaseFailedEvent : UnityEngine.Events.UnityEvent<Product> { }

		public string productId;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

		void Start() { GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Purchase); }

		void Purchase()
		{
			var store = StandIn.Store.Current;
			var product = store == null ? null : store.products.WithID(productId);
			if (product == null) onPurchaseFailed.Invoke(null);
			else store.Purchase(product, onPurchaseComplete.Invoke, onPurchaseFailed.Invoke);
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandIn.Store(listener, builder.products.Select(d => new Product(d, new ProductMetadata(StandIn.Store.Price, StandIn.Store.Currency))).ToList());
			// The listener hears OnInitialized before Initialize returns, and no store is
			// contacted; Unity IAP reports initialization later, asynchronously.
			listener.OnInitialized(store, store);
		}
	}
}

namespace StandIn
{
	using UnityEngine.Purchasing;

	/// <summary>The local store behind UnityPurchasing.</summary>
	public class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		/// <summary>Whether purchases are answered paid. Only tests set it; it starts false.</summary>
		public static bool AnswersPaid;
		public static decimal Price = 0.99m;
		public static string Currency = "USD";
		/// <summary>The store that the game last initialized.</summary>
		public static Store Current { get; private set; }

		readonly IStoreListener listener;
		internal Store(IStoreListener listener, List<Product> products)
		{
			this.listener = listener;
			this.products = new ProductCollection(products);
			Current = this;
		}

		public ProductCollection products { get; private set; }
		public void InitiatePurchase(Product product)
		{
			// The Complete or Pending answer of ProcessPurchase is dropped here, unlike Unity IAP,
			// which keeps a Pending purchase until it is confirmed.
			Purchase(product, p => listener.ProcessPurchase(new PurchaseEventArgs(p)), p => listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined));
		}
		internal void Purchase(Product product, Action<Product> paid, Action<Product> failed)
		{
			if (AnswersPaid) paid(product);
			else failed(product);
		}
		public T GetExtension<T>() where T : UnityEngine.Purchasing.Extension.IStoreExtension { return (T)(object)this; }
		/// <summary>The restore goes through; nothing was ever paid here, so nothing comes back.</summary>
		public void RestoreTransactions(Action<bool> callback) { callback(true); }
	}
}
