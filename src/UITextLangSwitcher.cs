/*
 * Keeps a Text component's content in the active language, taking strings from the texts
 * dictionary keyed by language. At startup, DoInitAwake builds a default text from the none entry,
 * or else from the app's default language, and then shows the current language. OnChangeLangUI
 * shows each later language. Literal backslash-r-backslash-n sequences in the stored strings
 * become real line breaks before display.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class UITextLangSwitcher : BaseLangSwitcherFI
{
    #region Properties

    public Text textComp;
    public TextLangSwitcherSettings texts;
    /// <summary>
    /// Default text with its line breaks already converted. It is also the fallback for languages
    /// missing from allTexts.
    /// </summary>
    string _defText = string.Empty;

    #endregion

    #region Implementation
    
    protected override void OnChangeLangUI(MageAppUILang newLang)
    {
        if (textComp == null)
        {
            // Falls back to a Text on the same object. Without one, language changes are ignored.
            textComp = gameObject.GetComponent<Text>();
        }
        if (textComp == null)
        {
            return;
        }
        
        SetText(newLang);
    }

    protected override void DoInitAwake()
    {
        if (textComp == null)
        {
            textComp = gameObject.GetComponent<Text>();
        }
        if (textComp == null)
        {
            return;
        }

        string defLangText = string.Empty;
        
        if (texts.allTexts.ContainsKey(MageAppUILang.none))
        {
            defLangText = texts.allTexts[MageAppUILang.none];
        }
        else
        {
            defLangText = texts.allTexts.SafeGet(GlobalSingletonBehaviour<AppState>.instance.defaultLang, string.Empty);
        }

        // The verbatim pattern matches the four characters backslash, r, backslash, n, so
        // Hi\r\nthere stored as typed becomes two lines.
        string[] lines = defLangText.Split(new string[] { @"\r\n" }, System.StringSplitOptions.None);
        
        for (int i = 0; i < lines.Length; i++)
        {
            if (i != 0)
            {
                _defText += "\r\n";
            }
            _defText += lines[i];
        }

        SetText(GlobalSingletonBehaviour<AppState>.instance.currentLang);
    }

    void SetText(MageAppUILang newLang)
    {
        string newText = texts.allTexts.SafeGet(newLang, _defText);
        // The fallback is already converted, so it is shown without splitting again.
        if (newText == _defText)
        {
            textComp.text = _defText;
        }
        else
        {
            string[] lines = newText.Split(new string[] { @"\r\n" }, System.StringSplitOptions.None);
            string completeText = string.Empty;

            for (int i = 0; i < lines.Length; i++)
            {
                if (i != 0)
                {
                    completeText += "\r\n";
                }
                completeText += lines[i];
            }

            textComp.text = completeText;
        }
    }

    #endregion

    #region Inner types

    // должен быть сериализуемый тип всегда.
    [System.Serializable]
    public class TextLangSwitcherSettings
    {
        [InspectorComment(CommentType.None, "текст для активного языка. None - как значение по умолчанию.")]
        public System.Collections.Generic.Dictionary<MageAppUILang, string> allTexts;
    }

    #endregion
}
