/*
 * Picks a SmartLocalization culture from the device's system language when the component starts
 * and switches LanguageManager to it. DetermineLanguage maps each recognized SystemLanguage value
 * to one culture code and falls back to "en" for any other language. The code is applied only if
 * LanguageManager reports it as supported; otherwise English is applied. Since Unity calls Start
 * only on an active component, the component must sit on an active object in a loaded scene, with
 * a LanguageManager instance available.
 */
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Globalization manager.
/// </summary>
public class GlobalizationManager : MonoBehaviour
{
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // Determine language
        DetermineLanguage();
    }

    /// <summary>
    /// Determines the language.
    /// </summary>
    private void DetermineLanguage()
    {
        // Default is English
        string culture;

        // Check
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            // Both the generic Chinese value and ChineseSimplified map to the simplified culture;
            // only ChineseTraditional reaches the next branch.
            culture = "zh-CHS";
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            culture = "zh-CHT";
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            culture = "fr";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            culture = "de";
        }
        else if (Application.systemLanguage == SystemLanguage.Hungarian)
        {
            culture = "hu";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            culture = "it";
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            // Portuguese always maps to the Brazilian regional code rather than a plain "pt"
            // culture.
            culture = "pt-BR";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            culture = "ru";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            // Spanish likewise maps to the Mexican regional code, so a device set to Spanish gets
            // es-MX texts when that culture is supported.
            culture = "es-MX";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            culture = "ja";
        }
        else if (Application.systemLanguage == SystemLanguage.Polish)
        {
            culture = "pl";
        }
        else if (Application.systemLanguage == SystemLanguage.Thai)
        {
            culture = "th";
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            culture = "tr";
        }
        else if (Application.systemLanguage == SystemLanguage.Vietnamese)
        {
            culture = "vi";
        }
        else if (Application.systemLanguage == SystemLanguage.Arabic)
        {
            culture = "ar";
        }
        else
        {
            // Every language not listed above, including SystemLanguage.Unknown, lands here.
            culture = "en";
        }

        // Apply
        if (LanguageManager.Instance.IsCultureSupported(culture))
        {
            // A mapped code that the localization set lacks goes to the else branch, so a device
            // set to Thai with no Thai texts still gets English.
            LanguageManager.Instance.ChangeLanguage(culture);
        }
        else
        {
            LanguageManager.Instance.ChangeLanguage("en");
        }

    }
}
