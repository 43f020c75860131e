/*
 * Shows the credits screen. Enabling it swaps the shared menu music for the credits theme and
 * scrolls the titles for the current language upward until they pass a finish height, then returns
 * to the main menu. The Back button can cut this short. Disabling the screen restores the menu
 * theme and clears the Back label. TitlesCoroutine is started and stopped by its string name, and
 * titlesMoving tells BackToMainMenu whether a scroll needs undoing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {

    public Button Back;
    public GameObject MainMenu;
    public MainMenuController Controller;

    #region TITLES

    public RectTransform EnTitles;
    public RectTransform RuTitles;
    /// <summary>
    /// Titles scroll from -545 to 2600 in anchored y. At 100 units per second that takes about 31
    /// seconds.
    /// </summary>
    float yTitlesStartPosition = -545.0f;
    float yTitlesFinishPosition = 2600.0f;
    bool titlesMoving;
    AudioClip creditsClip;

    #endregion

    void Awake()
    {
        creditsClip = Resources.Load<AudioClip>("Audio/Music/piano_sad_theme");
        Back.onClick.AddListener(BackToMainMenu);
    }

    void BackToMainMenu()
    {
        if (titlesMoving)
        {
            // Stopping by name works only because OnEnable starts the coroutine by name. The
            // titles are moved back to the start height and hidden, so the next visit scrolls from
            // the beginning.
            StopCoroutine("TitlesCoroutine");
            RectTransform titles;
            if (LocalizatonManager.Instance.CurrentLanguage == LocalizatonManager.LANGUAGE.En)
            {
                titles = EnTitles;
            }
            else
            {
                titles = RuTitles;
            }

            titles.anchoredPosition3D = new Vector3(0.0f, yTitlesStartPosition, 0.0f);
            titles.gameObject.SetActive(false);
        }
        // Deactivating this object runs OnDisable, which switches the music back to the menu
        // theme.
        gameObject.SetActive(false);
        MainMenu.SetActive(true);
    }

    void OnEnable()
    {
        // Controller.audioSource is shared with the main menu, so it is stopped and given the
        // credits clip rather than layered over the menu music.
        Controller.audioSource.Stop();
        Controller.audioSource.clip = creditsClip;
        Controller.audioSource.Play();

        // The Back label is set on enable and cleared in OnDisable, so it follows the language
        // active when the screen opens.
        Back.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["back"];
        StartCoroutine("TitlesCoroutine");
    }

    IEnumerator TitlesCoroutine()
    {
        titlesMoving = true;

        RectTransform titles;
        if (LocalizatonManager.Instance.CurrentLanguage == LocalizatonManager.LANGUAGE.En)
        {
            titles = EnTitles;
        }
        else
        {
            titles = RuTitles;
        }

        titles.gameObject.SetActive(true);
        // Moves up 100 units per second, one step per frame, until y reaches 2600. The last frame
        // may overshoot slightly before the reset below.
        while (titles.anchoredPosition3D.y < yTitlesFinishPosition)
        {
            Vector3 pos = titles.anchoredPosition3D;
            pos.y += 100.0f * Time.deltaTime;
            titles.anchoredPosition3D = pos;
            yield return null;
        }

        titles.anchoredPosition3D = new Vector3(0.0f, yTitlesStartPosition, 0.0f);
        titles.gameObject.SetActive(false);

        titlesMoving = false;

        gameObject.SetActive(false);
        MainMenu.SetActive(true);
    }

    void OnDisable()
    {
        // Unity objects compare equal to null once destroyed, so the source is checked before it
        // is used.
        if (Controller.audioSource != null)
        {
            Controller.audioSource.Stop();
            Controller.audioSource.clip = Controller.MenuTheme;
            Controller.audioSource.Play();
        }
        Back.GetComponentInChildren<Text>().text = string.Empty;
    }
}
