using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's in-app products: the product id that unlocks each language's content.
/// </summary>
public class IAPProductsList : MonoBehaviour {
	[Serializable]
	public class LangProducts {
		public Dictionary<MageAppUILang, string> dict = new Dictionary<MageAppUILang, string>();
	}

	public LangProducts products = new LangProducts();

	/// <summary>
	/// The language's product, else the default language's; empty when there is neither.
	/// </summary>
	public string GetProductId(MageAppUILang lang) {
		return products.dict.SafeGetByDefKey(lang, AppSettings.instance.ui.defaultLang) ?? string.Empty;
	}
}
