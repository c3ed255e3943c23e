using SimpleJSON;
using RalbeVex.Public;

/// <summary>
/// The game's texts in the player's language. The language code names an AY_Data category loaded
/// from Resources/Language/&lt;code&gt;, shaped {"&lt;ViewName&gt;":{"&lt;Key&gt;":"text"}, "&lt;Key&gt;":"text"}:
/// view texts under the view's name, and texts of no particular view at the top level.
/// The code is the SDK's "ay_cur_lang" setting, English by default.
/// </summary>
public class AY_Localization
{
    private const string KEY_CURRENT_LANGUAGE = "ay_cur_lang";
    private const string languagePathFormat = "Language/{0}";

    private static string language = "en";

    /// <summary>
    /// The current language code, which is also the name of its AY_Data category.
    /// </summary>
    public static string Language
    {
        get { return language; }
    }

    public static void InitLanguage()
    {
        language = AY_Data.GetString("sys", KEY_CURRENT_LANGUAGE, "en");
        AY_Data.AddResourceCategory(language, string.Format(languagePathFormat, language));
    }

    /// <summary>
    /// The text of key in view; the key itself when there is none.
    /// </summary>
    public static string GetViewText(string viewName, string key)
    {
        return GetViewText(viewName, key, key);
    }

    public static string GetViewText(string viewName, string key, string defaultText)
    {
        JSONNode viewNode = AY_Data.GetJsonNode(language, viewName);
        if (viewNode != null && viewNode[key] != null)
        {
            return viewNode[key].Value;
        }
        return defaultText;
    }

    /// <summary>
    /// A top-level text; the key itself when there is none.
    /// </summary>
    public static string GetText(string key)
    {
        return AY_Data.GetString(language, key, key);
    }
}
