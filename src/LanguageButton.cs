/*
 * Shows this language button only if its languageCode is among the codes LanguageSetter announces
 * through AvailableLanguages. One second after Start it activates all its children. It subscribes
 * in Awake, before any Start runs, and unsubscribes on destroy.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    public LanguageCode languageCode;

    private void Awake()
    {
        LanguageSetter.AvailableLanguages += HandleAvailableLanguages;
    }

    private void Start()
    {
        Invoke("ShowContent", 1f);
    }

    private void OnDestroy()
    {
        LanguageSetter.AvailableLanguages -= HandleAvailableLanguages;
    }

    private void HandleAvailableLanguages(LanguageCode[] availableLanguages)
    {
        for (int i = 0; i < availableLanguages.Length; i++)
        {
            if (availableLanguages[i] == languageCode)
            {
                ShowThisButton(true);
                return;
            }
        }

        ShowThisButton(false);
    }

    private void ShowContent()
    {
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(true);
        }
    }

    private void ShowThisButton(bool show)
    {
        gameObject.SetActive(show);
    }
}
