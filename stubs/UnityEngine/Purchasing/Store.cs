// Stand-in for Unity IAP's store side (UnityPurchasing and the Google Play store): it answers unpaid unless a test says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing {
	public static class UnityPurchasing {
		/// <summary>
		/// TEST-ONLY switch: while true the store takes payment, so a purchase succeeds (ProcessPurchase)
		/// and the product keeps its receipt. Only tests set it; nothing in src/ or example/ touches it.
		/// Player.Reset clears it.
		/// </summary>
		internal static bool testOnlyAnswersPaid;

		/// <summary>
		/// Like Unity IAP, the answer comes on a later frame: OnInitialized with every configured product
		/// available and without receipt, or OnInitializeFailed(NoProductsAvailable) when none is configured.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			new Store(listener, builder);
		}

		internal static void Reset() {
			testOnlyAnswersPaid = false;
		}
	}

	/// <summary>
	/// The store behind the controller. It answers every request on a later frame, as a store does: a
	/// purchase fails with PaymentDeclined (nobody pays here), a second one while one runs with
	/// ExistingPurchasePending; a restore finds nothing beyond the receipts the products already carry.
	/// </summary>
	class Store : IStoreController, IExtensionProvider, IAppleExtensions {
		readonly IStoreListener listener;
		Product pending;
		int transactions;

		public ProductCollection products { get; private set; }

		internal Store(IStoreListener listener, ConfigurationBuilder builder) {
			this.listener = listener;
			products = new ProductCollection(builder.products.Select(d => new Product(d) { availableToPurchase = true }).ToArray());
			UnityUtil.Later(() => {
				if (products.all.Length == 0) {
					Log("initialization failed: " + InitializationFailureReason.NoProductsAvailable);
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				Log("initialized " + string.Join(", ", products.all.Select(p => p.definition.storeSpecificId)));
				listener.OnInitialized(this, this);
			});
		}

		public void InitiatePurchase(Product product) {
			if (pending != null) {
				Fail(product, PurchaseFailureReason.ExistingPurchasePending);
				return;
			}
			if (product == null || !products.all.Contains(product) || !product.availableToPurchase) {
				Fail(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			pending = product;
			UnityUtil.Later(() => {
				pending = null;
				if (!UnityPurchasing.testOnlyAnswersPaid) {
					Log("purchase of " + product.definition.storeSpecificId + " failed: " + PurchaseFailureReason.PaymentDeclined);
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				transactions++;
				product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA." + transactions + "\"}";
				Log("purchase of " + product.definition.storeSpecificId + " succeeded");
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		void Fail(Product product, PurchaseFailureReason reason) {
			UnityUtil.Later(() => {
				Log("purchase of " + (product != null ? product.definition.storeSpecificId : "null") + " failed: " + reason);
				listener.OnPurchaseFailed(product, reason);
			});
		}

		/// <summary>Like Unity IAP off Apple's stores, the Apple extension is there and its restore just reports.</summary>
		public T GetExtension<T>() where T : class {
			return this as T;
		}

		public void RestoreTransactions(Action<bool> callback) {
			UnityUtil.Later(() => {
				Log("restore finished: " + products.all.Count(p => p.receipt != null) + " receipts");
				callback(true);
			});
		}

		static void Log(string message) {
			Debug.Log("UnityIAP: " + message);
		}
	}

	/// <summary>Unity IAP's helper object "IAPUtil": runs the store's answers on the main thread, from the next frame on.</summary>
	class UnityUtil : MonoBehaviour {
		static UnityUtil instance;
		readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

		internal static void Later(Action answer) {
			if (instance == null) {
				var go = new GameObject("IAPUtil");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<UnityUtil>();
			}
			instance.answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		void Update() {
			var due = answers.Where(a => a.Key < Time.frameCount).ToArray();
			answers.RemoveAll(a => a.Key < Time.frameCount);
			foreach (var answer in due) {
				answer.Value();
			}
		}
	}
}
