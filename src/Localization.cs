/*
 * Chooses a language table from the device's system language, loads it from
 * Resources/Localization, and exposes it as a key-to-text dictionary for LocaleText and other UI.
 * Languages not listed fall back to English, and that choice is recorded in the game settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    private TextAsset localizationText;
    /// <summary>
    /// Also the file name loaded from Resources/Localization when the system language is not
    /// listed.
    /// </summary>
    private string defaultLanguage = "English";
    public Dictionary<string, string> languageStrings = new Dictionary<string, string>();

    public static Localization Instance { get; private set; }
    public string currentLanguage;

    private void Start()
    {
        Localization.Instance = this;
        if (Application.systemLanguage == SystemLanguage.English)
        {
            GetLocalizationText("English");
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            GetLocalizationText("Spanish");
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            GetLocalizationText("French");
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            GetLocalizationText("German");
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            GetLocalizationText("Portuguese");
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            GetLocalizationText("Italian");
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            GetLocalizationText("Russian");
        }
        else if (Application.systemLanguage == SystemLanguage.Korean)
        {
            GetLocalizationText("Korean");
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            GetLocalizationText("Turkish");
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            GetLocalizationText("Chinese");
        }
        else if (Application.systemLanguage == SystemLanguage.Greek)
        {
            GetLocalizationText("Greek");
        }
        else if (Application.systemLanguage == SystemLanguage.Polish)
        {
            GetLocalizationText("Polish");
        }
        else
        {
            // Needs Game.Instance and DataSaveManager.Instance already set; the write is skipped
            // while Game.Level is 0.
            Game.Instance.Language = defaultLanguage;
            DataSaveManager.Instance.WriteLocal(WriteDataType.Setting);
            GetLocalizationText(defaultLanguage);
        }
    }

    /// <summary>
    /// Loads the text asset and rebuilds languageStrings from it. If the asset is missing, the old
    /// entries remain but currentLanguage still changes.
    /// </summary>
    public void GetLocalizationText(string language)
    {
        localizationText = Resources.Load("Localization/" + language, typeof(TextAsset)) as TextAsset;
        if (localizationText != null)
        {
            // Accepts any of the three line-ending styles; empty lines are dropped.
            string[] lines = localizationText.text.Split(new string[] { "\r\n", "\n\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            languageStrings.Clear();

            for (int i = 0; i < lines.Length; i++)
            {
                // Splits at the first tab or '=' and keeps the rest intact; for example, "KEY=a=b"
                // gives key "KEY" and value "a=b". Lines with neither separator are skipped, and a
                // repeated key keeps its last value.
                string[] keyValue = lines[i].Split(new char[] { '\t', '=' }, 2);
                if (keyValue.Length == 2)
                {
                    languageStrings[keyValue[0].Trim()] = keyValue[1].Trim();
                }
            }
        }
        currentLanguage = language;
        Debug.Log(language + " is loaded");
    }
}
