using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-app products: which are bought (saved on the device), and the "purchase all" bundle offered
/// to this user's segment. A product counts as bought only when IAPProxyController records a purchase
/// or a receipt the store answered with.
/// </summary>
public class InAppProducts {
	const string _BOUGHT_PREFS_KEY_PREFIX = "iap_bought_";
	const string _PURCHASE_ALL_PREFS_KEY = "iap_purchaseAllIds";

	static InAppProducts _instance;

	string _currentProductIdPurchaseAll = string.Empty;

	public static InAppProducts instance {
		get {
			if (_instance == null) {
				_instance = new InAppProducts();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The bundle that unlocks everything, for this user's segment (remote settings); empty when none is
	/// offered. A bundle once offered is kept in ProductIdsPurchaseAllBySegment.
	/// </summary>
	public string СurrentProductIdPurchaseAll {
		get { return _currentProductIdPurchaseAll; }
		set {
			_currentProductIdPurchaseAll = value ?? string.Empty;
			List<string> offered = ProductIdsPurchaseAllBySegment;
			if (_currentProductIdPurchaseAll.Length > 0 && !offered.Contains(_currentProductIdPurchaseAll)) {
				offered.Add(_currentProductIdPurchaseAll);
				PlayerPrefs.SetString(_PURCHASE_ALL_PREFS_KEY, string.Join(",", offered));
				PlayerPrefs.Save();
			}
		}
	}

	public bool CanIapPurchaseAll {
		get { return _currentProductIdPurchaseAll.Length > 0; }
	}

	/// <summary>
	/// Every bundle offered so far, whatever segment the user was in then: a restore looks for each.
	/// </summary>
	public List<string> ProductIdsPurchaseAllBySegment {
		get { return new List<string>(PlayerPrefs.GetString(_PURCHASE_ALL_PREFS_KEY, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)); }
	}

	public void UpdateBoughtProduct(string productId) {
		if (string.IsNullOrEmpty(productId)) {
			return;
		}
		PlayerPrefs.SetInt(_BOUGHT_PREFS_KEY_PREFIX + productId, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True when the product was bought, or any offered bundle was. An empty id asks about the bundles alone.
	/// </summary>
	public bool GetUnlock(string productId) {
		if (!string.IsNullOrEmpty(productId) && IsBought(productId)) {
			return true;
		}
		foreach (string bundleId in ProductIdsPurchaseAllBySegment) {
			if (IsBought(bundleId)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// What the store is to sell: the scene's products (IAPProductsList), each once, and the offered bundles.
	/// </summary>
	public List<string> GetInAppProductIds() {
		List<string> ids = new List<string>();
		IAPProductsList productsList = UnityEngine.Object.FindObjectOfType<IAPProductsList>();
		if (productsList != null) {
			foreach (string id in productsList.products.dict.Values) {
				if (!string.IsNullOrEmpty(id) && !ids.Contains(id)) {
					ids.Add(id);
				}
			}
		}
		foreach (string bundleId in ProductIdsPurchaseAllBySegment) {
			if (!ids.Contains(bundleId)) {
				ids.Add(bundleId);
			}
		}
		return ids;
	}

	static bool IsBought(string productId) {
		return PlayerPrefs.GetInt(_BOUGHT_PREFS_KEY_PREFIX + productId, 0) == 1;
	}
}
