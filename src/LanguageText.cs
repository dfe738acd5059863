/*
 * Shows a UI Text in the saved language and sets its font to match. Refresh runs each time the
 * object is enabled and can be called again after the language changes. It reads the translated
 * string for key from LanguageManager, then picks the English or Persian font held on
 * LanguageManager.instance from the language index stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour {

	public string key;

	void OnEnable ()
	{
		Refresh();
	}

	public void Refresh ()
	{
		var textComponent = GetComponent<Text>();
		if (textComponent) {
			// An empty key leaves the current text as it is, but the font is still switched below.
			if (key != string.Empty)
                textComponent.text = LanguageManager.Translate(key);
            // The stored index falls back to SaveData.DefultLanguage. fa and fa09 get faFont,
            // while the _us variants get enFont. An index matching no case leaves the font
            // unchanged.
            switch (PlayerPrefs.GetInt(SaveData.KeyLanguage, SaveData.DefultLanguage))
            {
                case ((int)LanguageManager.Language.en):
                    textComponent.font = LanguageManager.instance.enFont;
                    break;
                case ((int)LanguageManager.Language.fa):
                    textComponent.font = LanguageManager.instance.faFont;
                    break;
                case ((int)LanguageManager.Language.fa09):
                    textComponent.font = LanguageManager.instance.faFont;
                    break;
                case ((int)LanguageManager.Language.fa_us):
                    textComponent.font = LanguageManager.instance.enFont;
                    break;
                case ((int)LanguageManager.Language.fa_us09):
                    textComponent.font = LanguageManager.instance.enFont;
                    break;
            }
		}
	}
}
