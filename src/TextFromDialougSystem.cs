/*
 * On Start, switches SmartLocalization to French, Dutch or Italian to match the system language,
 * falling back to English, then fills the Text from key.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class TextFromDialougSystem : MonoBehaviour {

    public Text text;
    public string key;

    LanguageManager languageManager;

	// Use this for initialization
	void Start ()
    {
        languageManager = LanguageManager.Instance;
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                languageManager.ChangeLanguage("fr");
                break;
            case SystemLanguage.Dutch:
                languageManager.ChangeLanguage("nl");
                break;
            case SystemLanguage.Italian:
                languageManager.ChangeLanguage("it");
                break;
            default:
                languageManager.ChangeLanguage("en");
                break;
        }
        
	    // An empty key only switches the language and leaves the Text's own content.
	    if (key != string.Empty)
        {
            text.text = languageManager.GetTextValue(key);
        }
	}
}
