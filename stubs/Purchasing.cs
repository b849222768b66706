// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: a store that answers on a later frame,
// sells what its catalog holds, and answers unpaid unless a test's own call says that it pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum InitializationFailureReason { NoProductsAvailable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PaymentDeclined }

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

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class IDs : IEnumerable
	{
		internal Dictionary<string, string> idOfStore = new Dictionary<string, string>();

		public void Add(string id, string store)
		{
			idOfStore[store] = id;
		}

		public IEnumerator GetEnumerator()
		{
			return idOfStore.GetEnumerator();
		}
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public void AddProduct(string id, ProductType type, IDs storeIDs = null)
		{
			string store = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
			string storeSpecificId;
			if (storeIDs == null || !storeIDs.idOfStore.TryGetValue(store, out storeSpecificId))
			{
				storeSpecificId = id;
			}
			products.Add(new ProductDefinition { id = id, storeSpecificId = storeSpecificId, type = type });
		}
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string isoCurrencyCode;
		public decimal localizedPrice;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
	}

	public class ProductCollection
	{
		public Product[] all;

		public Product WithID(string id)
		{
			return all.FirstOrDefault(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	// The store's console: what the store sells at which price, filled by the host part, and what the player owns.
	public static class StoreCatalog
	{
		internal static Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
		internal static HashSet<string> owned = new HashSet<string>();
		// Only a test's own call sets it; otherwise every purchase is declined.
		public static bool pays;

		public static void Add(string id, decimal price, string currency)
		{
			prices[id] = new ProductMetadata { isoCurrencyCode = currency, localizedPrice = price };
		}

		public static void Clear()
		{
			prices.Clear();
			owned.Clear();
			pays = false;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Engine.Run(Connect(listener, builder), () => true);
		}

		static Product Offer(ProductDefinition definition)
		{
			ProductMetadata metadata;
			bool sold = StoreCatalog.prices.TryGetValue(definition.id, out metadata);
			return new Product { definition = definition, availableToPurchase = sold, metadata = metadata ?? new ProductMetadata() };
		}

		// The store takes a frame to connect and another to answer.
		static IEnumerator Connect(IStoreListener listener, ConfigurationBuilder builder)
		{
			yield return null;
			yield return null;
			Store store = new Store { listener = listener };
			store.products = new ProductCollection { all = builder.products.Select(Offer).ToArray() };
			if (store.products.all.Any(product => product.availableToPurchase))
			{
				listener.OnInitialized(store, store);
			}
			else
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			}
		}
	}

	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		internal IStoreListener listener;

		public ProductCollection products { get; internal set; }

		public void InitiatePurchase(Product product)
		{
			Engine.Run(Purchase(product), () => true);
		}

		/// <summary>
		/// This stub never checks availableToPurchase, so an unavailable product is declined or
		/// sold like any other. Unity IAP answers such a product with OnPurchaseFailed and
		/// ProductUnavailable.
		/// </summary>
		IEnumerator Purchase(Product product)
		{
			yield return null;
			if (!StoreCatalog.pays)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				yield break;
			}
			if (product.definition.type == ProductType.NonConsumable)
			{
				StoreCatalog.owned.Add(product.definition.id);
			}
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			foreach (Product product in products.all.Where(product => StoreCatalog.owned.Contains(product.definition.id)))
			{
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
			callback(true);
		}
	}
}
