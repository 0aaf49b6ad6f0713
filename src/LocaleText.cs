/*
 * Fills the Text on its own object once, in Start, from the loaded language table and turns
 * literal backslash-n into line breaks; missing keys are only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocaleText : MonoBehaviour
{
    public string localizationKey;

    private Text textObject;

    private void Start()
    {
        textObject = GetComponent<Text>();
        this.UpdateText();
    }

    private void UpdateText()
    {
        // Needs Localization already loaded; a later language change does not refresh this text.
        if (textObject != null && !string.IsNullOrEmpty(localizationKey) && Localization.Instance.languageStrings.ContainsKey(localizationKey))
        {
            textObject.text = Localization.Instance.languageStrings[localizationKey].Replace("\\n", "\n");
        }
        else
        {
            Debug.Log(localizationKey + " is not loaded! " + gameObject.name);
        }
    }
}
