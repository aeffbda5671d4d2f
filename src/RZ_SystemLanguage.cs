/*
 * Maps the device's system language to the app's MageAppUILang, and returns none for any language
 * not listed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class RZ_SystemLanguage {

	public static MageAppUILang GetLanguage() {
		SystemLanguage language = Application.systemLanguage;
		switch (language) {
		case SystemLanguage.Russian:
			return MageAppUILang.ru;
		case SystemLanguage.Japanese:
			return MageAppUILang.ja;
		case SystemLanguage.Spanish:
			return MageAppUILang.es;
		case SystemLanguage.Italian:
			return MageAppUILang.it;
		case SystemLanguage.Portuguese:
			return MageAppUILang.pt;
		case SystemLanguage.Korean:
			return MageAppUILang.ko;
		case SystemLanguage.Turkish:
			return MageAppUILang.tr;
		case SystemLanguage.Ukrainian:
			return MageAppUILang.uk;
		}
		switch (language) {
		// Belarusian falls back to ru.
		case SystemLanguage.Belarusian:
			return MageAppUILang.ru;
		case SystemLanguage.French:
			return MageAppUILang.fr;
		case SystemLanguage.German:
			return MageAppUILang.de;
		case SystemLanguage.Chinese:
			return MageAppUILang.zh;
		case SystemLanguage.English:
			return MageAppUILang.en;
		}
		return MageAppUILang.none;
	}

	public static string GetLanguageStr () {
		try {
			MageAppUILang language = GetLanguage();
			// Returns the enum member's name, so SystemLanguage.Russian gives "ru". If the lookup
			// throws, the name of none is returned instead.
			return Enum.GetName(language.GetType(), language);				
		} catch {
			return Enum.GetName(typeof(MageAppUILang), MageAppUILang.none);
		}
	}
}
