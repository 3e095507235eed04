// Stand-in for the store (UnityEngine.Purchasing): initialises with the products added and
// answers unpaid: every purchase fails with PaymentDeclined. Only a test's own call to
// PayNextPurchaseForTest makes the next purchase paid. Not Unity IAP; nothing is charged.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IStoreConfiguration { }
	public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey (string key); }
	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions (Action<bool> callback); }

	public interface IExtensionProvider { T GetExtension<T> () where T : IStoreExtension; }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product> ();
		public Product WithID (string id) => all.FirstOrDefault (p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance () => new StandardPurchasingModule ();
	}

	public class ConfigurationBuilder
	{
		class GooglePlay : IGooglePlayConfiguration { public void SetPublicKey (string key) { } }

		internal readonly List<string> ids = new List<string> ();
		public static ConfigurationBuilder Instance (StandardPurchasingModule module) => new ConfigurationBuilder ();
		public T Configure<T> () where T : IStoreConfiguration => (T)(IStoreConfiguration)new GooglePlay ();
		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			ids.Add (id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>For a test's own call only: the next purchase is paid.</summary>
		public static bool PayNextPurchaseForTest;

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection ();

			public void InitiatePurchase (Product product)
			{
				// The listener is answered before InitiatePurchase returns, whereas Unity IAP
				// answers later, after the store replies.
				bool paid = PayNextPurchaseForTest;
				PayNextPurchaseForTest = false;
				if (paid)
					listener.ProcessPurchase (new PurchaseEventArgs { purchasedProduct = product });
				else
					listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T> () where T : IStoreExtension => (T)(IStoreExtension)this;

			/// <summary>Nothing was paid, so there is nothing to restore.</summary>
			public void RestoreTransactions (Action<bool> callback) => callback (false);
		}

		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			foreach (string id in builder.ids)
				store.products.all.Add (new Product { definition = new ProductDefinition { id = id, storeSpecificId = id }, availableToPurchase = true });
			// OnInitialized is called before Initialize returns and every product is marked
			// purchasable, whereas Unity IAP answers only after contacting the store and can
			// report a failure instead.
			listener.OnInitialized (store, store);
		}
	}
}
