// Plain stand-in for NGUI's Localization. No strings file ships, so Get returns the key, as NGUI
// does for a key it lacks. The language is kept in PlayerPrefs ("Language", English at first), as
// NGUI keeps it; setting a new one re-localizes every enabled UILocalize.
using UnityEngine;

public static class Localization
{
    public static string language
    {
        get { return PlayerPrefs.GetString("Language", "English"); }
        set
        {
            if (language == value)
            {
                return;
            }
            PlayerPrefs.SetString("Language", value);
            foreach (UILocalize localize in Object.FindObjectsOfType<UILocalize>())
            {
                if (localize.enabled)
                {
                    localize.OnLocalize();
                }
            }
        }
    }

    public static string Get(string key)
    {
        return key;
    }
}
