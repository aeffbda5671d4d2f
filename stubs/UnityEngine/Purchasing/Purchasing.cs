// Stand-in for Unity IAP (UnityEngine.Purchasing): the products, the configuration, the listener and controller interfaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { ExistingPurchasePending, ProductUnavailable, PaymentDeclined }
	public enum InitializationFailureReason { NoProductsAvailable }

	/// <summary>The stores Unity provides; on this player (Android) that is Google Play.</summary>
	public class StandardPurchasingModule {
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		internal readonly string storeName = "GooglePlay";

		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance() {
			return instance;
		}
	}

	/// <summary>A product's identifiers in named stores: `new IDs { { "id", "GooglePlay" } }`.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>> {
		readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) {
			foreach (string store in stores) {
				idByStore[store] = id;
			}
		}

		internal string ForStore(string store, string defaultId) {
			string id;
			return idByStore.TryGetValue(store, out id) ? id : defaultId;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
			return idByStore.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}

	public class ProductDefinition {
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		internal ProductDefinition(string id, string storeSpecificId) {
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}
	}

	/// <summary>The products to sell; the first definition of an id is kept, as Unity IAP does.</summary>
	public class ConfigurationBuilder {
		internal readonly StandardPurchasingModule module;
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder(StandardPurchasingModule module) {
			this.module = module;
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule first) {
			return new ConfigurationBuilder(first);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			return AddProduct(id, type, null);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			if (!products.Any(p => p.id == id)) {
				string storeId = storeIDs != null ? storeIDs.ForStore(module.storeName, id) : id;
				products.Add(new ProductDefinition(id, storeId));
			}
			return this;
		}
	}

	/// <summary>A product as the store reports it; receipt is null until the store holds a purchase of it.</summary>
	public class Product {
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition) {
			this.definition = definition;
		}
	}

	public class ProductCollection {
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] all) {
			this.all = all;
		}

		/// <summary>The product with this id, else the one with this store-specific id, else null.</summary>
		public Product WithID(string id) {
			return all.FirstOrDefault(p => p.definition.id == id) ?? all.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider {
		T GetExtension<T>() where T : class;
	}

	public interface IAppleExtensions {
		void RestoreTransactions(Action<bool> callback);
	}
}
