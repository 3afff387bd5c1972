// Stands in for Unity IAP (UnityEngine.Purchasing): a billing stand-in. Initialize hands the listener a
// controller with the products the builder configured; every purchase is answered unpaid (OnPurchaseFailed,
// PaymentDeclined). Test-only: UnityPurchasing.TestCompletePurchase(productId) makes one go through ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		// As in Unity IAP, a product id added twice is kept once.
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!products.Exists(p => p.definition.id == id)) products.Add(new Product(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
	}

	public class Product
	{
		public ProductDefinition definition;
		public bool availableToPurchase = true;
		internal Product(string id) { definition = new ProductDefinition { id = id, storeSpecificId = id }; }
	}

	public class ProductCollection
	{
		internal List<Product> all;
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		static Store store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			store = new Store { listener = listener, products = new ProductCollection { all = builder.products } };
			// The listener hears OnInitialized synchronously here, while Unity IAP reports
			// initialization later.
			listener.OnInitialized(store, store);
		}

		// Test-only: the one way a purchase succeeds. Hands the product to the listener's ProcessPurchase.
		public static PurchaseProcessingResult TestCompletePurchase(string productId)
		{
			return store.listener.ProcessPurchase(new PurchaseEventArgs(store.products.WithID(productId)));
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }
			public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
			/// <summary>
			/// Any requested extension is this store cast to T, so a type it does not implement
			/// throws InvalidCastException instead of returning a platform extension.
			/// </summary>
			public T GetExtension<T>() { return (T)(object)this; }
			/// <summary>
			/// This reports success at once without restoring anything.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback(true); }
		}
	}
}
