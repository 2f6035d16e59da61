/*
 * Shows a localized speech bubble while the player is inside this object's trigger. Start sets the
 * language manager from the system language and loads the text for key. Trigger enter and exit
 * start the fade-in or fade-out coroutine, each stopping the other first so the two never run
 * together.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SmartLocalization;

public class DialougeController : MonoBehaviour
{
    public GameObject speechBubble;
    public SpriteRenderer speechBubbleSprite;
    public Text speechBubbleText;
    public string key;
    [Range(0f, 0.1f)]
    public float fadeSpeed;
    void Start ()
    {
        Debug.Log("Initing Language Manager on: " + gameObject.name);
        LanguageManager languageManager = LanguageManager.Instance;
        // Only Dutch, French and Italian get their own code; every other system language falls
        // back to English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Dutch:
                languageManager.ChangeLanguage("nl");
                break;
            case SystemLanguage.French:
                languageManager.ChangeLanguage("fr");
                break;
            case SystemLanguage.Italian:
                languageManager.ChangeLanguage("it");
                break;
            default:
                languageManager.ChangeLanguage("en");
                break;
        }
        speechBubbleText.text = languageManager.GetTextValue(key);
    }
    void OnTriggerEnter2D (Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            FadeUp ();
    
        }
    }
    void OnTriggerExit2D (Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            FadeDown ();
      
        }

    }
    /// <summary>
    /// Coroutines are started by name so that StopCoroutine by name can stop the opposite fade.
    /// </summary>
    void FadeUp ()
    {
        StopCoroutine ("FadeOut");
        StartCoroutine ("FadeIn");
    }
    void FadeDown ()
    {
        StopCoroutine ("FadeIn");
        StartCoroutine ("FadeOut");
    }

    IEnumerator FadeIn ()
    {
        // Alpha rises by fadeSpeed every 0.01 s until it passes 1: with fadeSpeed 0.05 from 0,
        // that is about 21 steps, and with fadeSpeed 0 the loop never ends. The text alpha moves
        // by the same amount but plays no part in when the loop stops.
        while (speechBubbleSprite.color.a <= 1)
        {
            // The sprite tint is forced to white and the text to black; only alpha changes.
            speechBubbleSprite.color = new Color (1f, 1f, 1f, speechBubbleSprite.color.a + fadeSpeed);
			speechBubbleText.color = new Color (0f, 0f, 0f, speechBubbleText.color.a + fadeSpeed);
            yield return new WaitForSeconds (0.01f);
        }
   
        
    }
    IEnumerator FadeOut ()
    {
        // Runs until the sprite alpha drops below 0, so the last step leaves it slightly under
        // zero.
        while (speechBubbleSprite.color.a >= 0f)
        {
            speechBubbleSprite.color = new Color (1f, 1f, 1f, speechBubbleSprite.color.a - fadeSpeed);
			speechBubbleText.color = new Color (0f, 0f, 0f, speechBubbleText.color.a - fadeSpeed);
            yield return new WaitForSeconds (0.01f);

        }
      
    }
}
