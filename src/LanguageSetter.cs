/*
 * Sets the window resolution, settles the voice language, then reads the LanguageSettings resource
 * as semicolon-separated language codes. A single code is applied at once and loads NextScene.
 * Several codes are parsed, registered with GameManager and announced to listeners. A language
 * saved earlier by the player is then applied and loads NextScene.
 */
using System;
using UnityEngine;

public class LanguageSetter : MonoBehaviour
{
    /// <summary>
    /// Raised from Start with the parsed codes only when the settings list holds more than one
    /// entry.
    /// </summary>
    public static event Action<LanguageCode[]> AvailableLanguages;
    public string NextScene;
    public string NextDemoScene;

    private const string LanguageKey = "language";
    private LanguageCode _defaultVoiceLanguage = LanguageCode.DE;
    
    public int screenWidth = 1024;
    public int scteenHeight = 768; 

    private void Awake()
    {
        Screen.SetResolution(screenWidth, scteenHeight, false);
    }

    private void Start()
    {
        ReadDefaultVoiceLanguage();

        TextAsset text = (TextAsset)Resources.Load("LanguageSettings");
        if (text == null)
        {
            return;
        }

        // Split returns at least one element, so the Length > 0 branch handles only lists of two
        // or more codes.
        string[] langCodes = text.text.Split(';');

        if (langCodes.Length == 1)
        {
            SelectLanguage(langCodes[0]);
        }
        else if (langCodes.Length > 0)
        {
            LanguageCode[] langCodeEnums = new LanguageCode[langCodes.Length];
            for (int i = 0; i < langCodeEnums.Length; i++)
            {
                try
                {
                    // A code that fails to parse is skipped, leaving the enum's default value in
                    // its slot, and listeners receive that default in its place.
                    var lc = (LanguageCode) Enum.Parse(typeof (LanguageCode), langCodes[i]);
                    langCodeEnums[i] = lc;
                    AddAvailableLanguages(lc);
                }
                catch
                {
                }
            }

            if (AvailableLanguages != null)
            {
                AvailableLanguages(langCodeEnums);
            }
        }

        if (PlayerData.IsLanguageSet)
        {
            AddAvailableLanguages(PlayerData.CurrentLanguage);
            ChangeLanguage(PlayerData.CurrentLanguage);
            Application.LoadLevel(NextScene);
        }
    }

    /// <summary>
    /// Only when no voice language is saved, falls back to _defaultVoiceLanguage (DE) if the
    /// resource is missing, does not parse, or is not in GameManager.IncludedVoiceLanguages.
    /// </summary>
    private void ReadDefaultVoiceLanguage()
    {
        // Read default voice language if it is not set yet.
        if (!PlayerData.IsVoiceLanguageSet)
        {
            TextAsset text = (TextAsset)Resources.Load("DefaultVoiceLanguage");
            if (text == null)
            {
                PlayerData.CurrentVoiceLanguage = _defaultVoiceLanguage;
                return;
            }

            string langCode = text.text.Trim();

            try
            {
                var lc = (LanguageCode)Enum.Parse(typeof(LanguageCode), langCode);
                if (GameManager.IncludedVoiceLanguages.ContainsKey(lc))
                {
                    PlayerData.CurrentVoiceLanguage = lc;
                }
                else
                {
                    PlayerData.CurrentVoiceLanguage = _defaultVoiceLanguage;
                }
            }
            catch (Exception)
            {
                PlayerData.CurrentVoiceLanguage = _defaultVoiceLanguage;
            }
        }
    }

    private void SelectLanguage(string langCode)
    {
        if (SetLanguage(langCode))
        {
            Application.LoadLevel(NextScene);
        }
	    else
	    {
			Debug.LogError("Selected language was not valid!");
	    }
    }

    /// <summary>
    /// Returns false for null, empty or unparsable codes; on success the code is saved to
    /// PlayerData, applied and registered.
    /// </summary>
    private bool SetLanguage(string langCode)
    {
        if (!String.IsNullOrEmpty(langCode))
        {
            try
            {
                var lc = (LanguageCode)Enum.Parse(typeof(LanguageCode), langCode);
                PlayerData.CurrentLanguage = lc;
                ChangeLanguage(lc);
                AddAvailableLanguages(lc);
                return true;
            }
            catch
            {
				Debug.LogError("Language not found.");
            }
        }
        return false;
    }

    private void ChangeLanguage(LanguageCode code)
    {
        // Skips the switch when the code is already the current language.
        if (Language.CurrentLanguage() != code)
        {
            Language.SwitchLanguage(code);
        }
    }

    private void AddAvailableLanguages(params LanguageCode[] codes)
    {
        for (int i = 0; i < codes.Length; i++)
        {
            GameManager.Instance.AddLanguage(codes[i]);
        }
    }
}
