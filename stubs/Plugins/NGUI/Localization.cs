// Plain stand-in for NGUI's Localization. No strings file ships, so Get returns the key, as NGUI
// does for a key it lacks. The language is kept; setting a new one re-localizes every enabled
// UILocalize.
using UnityEngine;

public static class Localization
{
    private static string _language = "English";

    public static string language
    {
        get { return _language; }
        set
        {
            if (_language == value)
            {
                return;
            }
            _language = value;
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
