/*
 * Looks up localized strings by key in an inspector-filled list and returns the text for the
 * language code stored in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    public Font enFont, faFont;
    static LanguageManager p;
    /// <summary>
    /// Found in the scene on first use and cached afterward; stays null if no LanguageManager
    /// exists.
    /// </summary>
    public static LanguageManager instance
    {
        get
        {
            if (p == null)
            {
                p = FindObjectOfType<LanguageManager>();
            }
            return p;
        }
    }
    [Serializable]
    public class Items
    {
        public string key;
        public string en_value;
        public string fa_value;
        public string ar_value;
        public string kn_value;
        public string fr_value;
    }
    public List<Items> items;
    /// <summary>
    /// Stored language codes 0-4, as LanguageText switches on them.
    /// </summary>
    public enum Language { en, fa, fa09, fa_us, fa_us09 }

    public static string Translate(string key)
    {
        // Linear search with a case-sensitive key match; a missing key yields null, while an
        // unknown language code yields an empty string.
        var item = instance.items.Find(x => x.key.Equals(key));
        if (item == null) return null;

        switch (PlayerPrefs.GetInt(SaveData.KeyLanguage, SaveData.DefultLanguage))
        {
            case 0: //English
                return item.en_value;
            case 1: //Perssion
                // Codes 1 and 2 go through Fa.Fix before being returned; the other codes return
                // the stored text as is.
                return System.Collections.Fa.Fix(item.fa_value);
            case 2: //Arabic
                return System.Collections.Fa.Fix(item.ar_value);
            case 3: //Kenya
                return item.kn_value;
            case 4: //France
                return item.fr_value;
            default:
                return string.Empty;
        }
    }
}
