/*
 * Language settings panel with English and Russian buttons. Start highlights the current
 * language's button. Clicking another button highlights it, saves the choice to PlayerPrefs, calls
 * Localize on LocalizatonManager, and refreshes the header and Back labels. Awake builds a list of
 * the buttons for resetting highlights and a dictionary that maps each button to its enum value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

    public Text LanguageHeader;
    public Button EnglishLanguage, RussianLanguage, Back;
    List<Button> allLanguages;
    public GameObject MainMenu;
    Color activeOptionColor, notActiveOptionColor;
    MainMenuUISoundsAudioSource uiSoundsSource;

    /// <summary>
    /// Its keys are the same two buttons held in allLanguages, so a lookup with either button
    /// always finds a value.
    /// </summary>
    Dictionary<Button, LocalizatonManager.LANGUAGE> languageByButton;

    void Awake()
    {
        uiSoundsSource = FindObjectOfType<MainMenuUISoundsAudioSource>();

        allLanguages = new List<Button>(2);
        allLanguages.Add(EnglishLanguage);
        allLanguages.Add(RussianLanguage);

        languageByButton = new Dictionary<Button, LocalizatonManager.LANGUAGE>(2);
        languageByButton.Add(EnglishLanguage, LocalizatonManager.LANGUAGE.En);
        languageByButton.Add(RussianLanguage, LocalizatonManager.LANGUAGE.Ru);

        // The lambdas capture the button fields, and each click is routed to SelectLanguage with
        // its own button.
        EnglishLanguage.onClick.AddListener(() => SelectLanguage(EnglishLanguage));
        RussianLanguage.onClick.AddListener(() => SelectLanguage(RussianLanguage));

        Back.onClick.AddListener(BackToMainMenu);

        // Gold marks the selected option, and semi-transparent grey marks the others.
        activeOptionColor = new Color(165.0f / 255.0f, 144.0f / 255.0f, 29.0f / 255.0f, 1.0f);
        notActiveOptionColor = new Color(143.0f / 255.0f, 143.0f / 255.0f, 143.0f / 255.0f, 149.0f / 255.0f);
    }

    void OnEnable()
    {
        UpdateUIControls();
    }

    void OnDisable()
    {
        LanguageHeader.text = string.Empty;
        Back.GetComponentInChildren<Text>().text = string.Empty;
    }

    void BackToMainMenu()
    {
        gameObject.SetActive(false);
        MainMenu.SetActive(true);
    }

    void Start()
    {
        // Runs after Awake and the first OnEnable. A language other than En or Ru leaves every
        // option unhighlighted.
        switch (LocalizatonManager.Instance.CurrentLanguage)
        {
            case LocalizatonManager.LANGUAGE.En:
                SetStartLanguage(EnglishLanguage);
                break;

            case LocalizatonManager.LANGUAGE.Ru:
                SetStartLanguage(RussianLanguage);
                break;
        }
    }

    void SelectLanguage(Button language)
    {
        //Selecting already selected language
        if (language.name[0] == LocalizatonManager.Instance.CurrentLanguage.ToString()[0])
        {
            return;
        }

        uiSoundsSource.PlaySelectionSound();

        foreach (var option in allLanguages)
        {
            option.GetComponentInChildren<Text>().color = notActiveOptionColor;
            // Each option's first child holds an Image used as the selection marker, and only the
            // chosen option's marker is enabled.
            option.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        language.GetComponentInChildren<Text>().color = activeOptionColor;
        language.transform.GetChild(0).GetComponent<Image>().enabled = true;

        // Saved as the enum name, for example "Ru", before Localize runs and the labels are
        // refreshed.
        PlayerPrefs.SetString("language", languageByButton[language].ToString());
        LocalizatonManager.Instance.Localize();

        UpdateUIControls();
    }

    /// <summary>
    /// Does the same as SelectLanguage but without the early return or the selection sound, so the
    /// preference and texts are rewritten even when unchanged.
    /// </summary>
    void SetStartLanguage(Button language)
    {
        foreach (var option in allLanguages)
        {
            option.GetComponentInChildren<Text>().color = notActiveOptionColor;
            option.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        language.GetComponentInChildren<Text>().color = activeOptionColor;
        language.transform.GetChild(0).GetComponent<Image>().enabled = true;

        PlayerPrefs.SetString("language", languageByButton[language].ToString());
        LocalizatonManager.Instance.Localize();

        UpdateUIControls();
    }

    void UpdateUIControls()
    {
        // The header shows the localized word with a colon appended.
        LanguageHeader.text = (string)LocalizatonManager.Instance.LocalizedTexts["language"] + ":";
        Back.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["back"];
    }
}
