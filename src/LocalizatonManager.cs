/*
 * Picks a language and loads its text table. A stored "language" preference wins; otherwise the
 * system language maps to Ru for Russian, Ukrainian and Belarusian and to En for anything else.
 * LoadLocalizedTexts then parses Resources/Localization/Texts, keeps the sub-node named after the
 * chosen language and sets IsLoaded, which GeneralInitializer waits on.
 */
using UnityEngine;
using SimpleJSON;
using System;

public class LocalizatonManager : MonoBehaviour
{
    public enum LANGUAGE
    {
        None,
        En,
        Ru
    }

    [HideInInspector]
    public LANGUAGE AutoSelectedLanguage;
    [HideInInspector]
    public LANGUAGE SelectedLanguage;
    [HideInInspector]
    public LANGUAGE CurrentLanguage;

    private static LocalizatonManager instance = null;
    public static LocalizatonManager Instance
    { get { return instance; } }

    [HideInInspector]
    public bool IsLoaded = false;

    public JSONNode LocalizedTexts;

    /// <summary>
    /// Unlike FloorRenderersController, the newest instance wins here: the previous instance's
    /// object is destroyed, and this one survives scene loads.
    /// </summary>
    private void Awake()
	{		
        DontDestroyOnLoad(this);

        if (instance != null)
        {
            Destroy(instance.gameObject);
        }

        instance = this;
        Localize();
	}

    public void Localize()
    {
        if (PlayerPrefs.HasKey("language"))
        {
            // Enum.Parse throws ArgumentException for a stored string that is not an enum name; a
            // stored "None" falls through to auto-detection.
            SelectedLanguage = (LANGUAGE)Enum.Parse(typeof(LANGUAGE), PlayerPrefs.GetString("language"));
        }
        else
        {
            SelectedLanguage = LANGUAGE.None;
        }

        if (SelectedLanguage == LANGUAGE.None)
        {
            DetectLanguage();
            CurrentLanguage = AutoSelectedLanguage;
        }
        else
        {
            CurrentLanguage = SelectedLanguage;
        }

        LoadLocalizedTexts();
    }

    private void LoadLocalizedTexts()
    {
        string text = Resources.Load<TextAsset>("Localization/Texts").text;
        // The JSON root is keyed by enum names such as "En" and "Ru".
        LocalizedTexts = JSON.Parse(text)[CurrentLanguage.ToString()];
        IsLoaded = true;
    }

    private void DetectLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Belarusian:
                AutoSelectedLanguage = LANGUAGE.Ru;
                break;

            default:
                AutoSelectedLanguage = LANGUAGE.En;
                break;
        }

        CurrentLanguage = AutoSelectedLanguage;
    }
}
