/*
 * Localizes UI text. TextWithLanguages looks up its textCode in LangDB.dictionary and applies the
 * current font, once on Start and again whenever InGameLanguage raises LangChangeEvent.
 * InGameLanguage holds the current language and font as static state. The first read of lang loads
 * the saved or system language and the font table. ChangeLanguage updates the font, notifies
 * listeners and saves the choice to PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DDDUI;
using Candlelight.UI;

public class TextWithLanguages : MonoBehaviour
{
	public string textCode;
    Text text;
    HyperTextHandler handler;

    private void Start()
    {
        if (GetComponent<Text>()!=null)
        {
            text = GetComponent<Text>();
        }
        // A HyperText component, when present, takes precedence over a plain Text.
        if(GetComponent<HyperText>() != null)
        {
            text = GetComponent<HyperText>();
        }
        handler = GetComponent<HyperTextHandler>();

        // Applies the text once at start, since no language change may happen while this object is
        // active.
        LangChangeListener(string.Empty);
    }

    void OnEnable()
    {
        InGameLanguage.LangChangeEvent += LangChangeListener;
    }

    void OnDisable()
    {
        InGameLanguage.LangChangeEvent -= LangChangeListener;
    }

    void LangChangeListener(string newLang)
    {
        // The argument is ignored; the text is read fresh from LangDB for the current textCode.
        text.text = LangDB.dictionary[textCode];
        if (handler!=null)
        {
            handler.SetText(LangDB.dictionary[textCode]);
        }
        if (InGameLanguage.currentFont != null)
        {
            text.font = InGameLanguage.currentFont;
        }
    }
}

public class InGameLanguage
{
    private static bool initialized = false;

    static string _lang;
    public static string lang
    {
        get
        {
            if (!initialized)
            {
                _lang = GetDefaultLanguage();
                // ChangeLanguage needs fontPairs, which is only loaded here, so lang must be read
                // before ChangeLanguage is called elsewhere.
                fontPairs = Resources.Load<ScriptableFont>("Data/LangFontData");
                ChangeLanguage(_lang);
                initialized = true;
            }
            return _lang;
        }
    }    

    public static System.Action<string> LangChangeEvent;
    static ScriptableFont fontPairs;
    public static Font currentFont;

    public static void SteamChangeLangauge(string newLanguage)
    {
        // Maps Steam language names to the codes used here, such as "koreana" to "Ko_KR". Any
        // other name leaves the language unchanged.
        switch (newLanguage)
        {
            case "english":
                ChangeLanguage("En");
                break;
            case "koreana":
                ChangeLanguage("Ko_KR");
                break;
            case "turkish":
                ChangeLanguage("tr_TR");
                break;
            case "schinese":
                ChangeLanguage("zh_CN");
                break;
            default:
                break;
        }
    }

    public static void ChangeLanguage(string newLanguage)
    {        
        _lang = newLanguage;
        currentFont = fontPairs.fonts.FirstOrDefault(fp => fp.language == newLanguage).font;
        // If the entry found has no font, the first entry's font is used instead.
        if (currentFont == null)
        {
            currentFont = fontPairs.fonts[0].font;
        }

        if (LangChangeEvent != null)
        {
            LangChangeEvent(_lang);
        }
        // PlayerPrefs.Save writes the choice to disk, so GetDefaultLanguage reads it on later
        // starts.
        PlayerPrefs.SetString("Language", newLanguage);
        PlayerPrefs.Save();
    }

    private static string GetDefaultLanguage()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            return PlayerPrefs.GetString("Language");
        }

        // System Language
        string returningLang;
        // Without a saved choice, a Korean system language picks "Ko_KR" and any other system
        // language picks "En".
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                returningLang = "Ko_KR";
                break;
            default:
                returningLang = "En";
                break;
        }
        // Not saved to disk here, because the lang getter calls ChangeLanguage right after and
        // that saves it.
        PlayerPrefs.SetString("Language", returningLang);

        return returningLang;
    }
}
