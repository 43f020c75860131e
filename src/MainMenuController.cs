/*
 * Drives the menu scene. On load it plays the ending slide show followed by credits if saved data
 * marks the game as finished; otherwise it opens the menu. New Game resets save data, plays the
 * opening slide show, then loads the game scene, while Continue loads the scene directly. Loading
 * is asynchronous with activation held back while a progress bar fills. Activation is allowed once
 * progress passes 0.89.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour {

    public SlideShowController SlideShowController;

    public GameObject Loading;
    public Image FilledImage;
    public GameObject MainMenu;
    public GameObject Credits;
    public AudioSource audioSource;
    public AudioClip MenuTheme;
    public AudioClip StartSlideShowTheme;
    public AudioClip EndSlideShowTheme;

    AsyncOperation asyncGameLoading;
    public Text loadingText, AutosavingWarningText;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (SaveLoadManager.Instance.savedData.isGameFinished)
        {
            audioSource.clip = EndSlideShowTheme;
            audioSource.Play();
            SlideShowController.ShowFinalSlideShow();
            // Each handler unsubscribes itself when called, so it runs once per slide show.
            SlideShowController.SlideShowFinished += OnFinalSlideShowFinished;
        }
        else
        {
            OpenMenu();
        }
    }

    void OnFinalSlideShowFinished()
    {
        // Save data is reset after the ending has been shown. Enabling Credits then switches the
        // shared audio source to the credits clip.
        SaveLoadManager.Instance.ResetData();
        Credits.SetActive(true);

        SlideShowController.SlideShowFinished -= OnFinalSlideShowFinished;
    }

    void OpenMenu()
    {
        audioSource.clip = MenuTheme;
        audioSource.Play();
        MainMenu.SetActive(true);
    }

    public void StartNewGame()
    {
        audioSource.clip = StartSlideShowTheme;
        audioSource.Play();
        SaveLoadManager.Instance.ResetData();
        MainMenu.SetActive(false);

        SlideShowController.ShowStartSlideShow();
        SlideShowController.SlideShowFinished += LoadNewGameAfterSlideShow;
    }

    public void ContinueGame()
    {
        MainMenu.SetActive(false);
        StartCoroutine(GameLoading());
    }

    void LoadNewGameAfterSlideShow()
    {
        SlideShowController.SlideShowFinished -= LoadNewGameAfterSlideShow;
        StartCoroutine(GameLoading());
    }

    IEnumerator GameLoading()
    {
        loadingText.text = (string)LocalizatonManager.Instance.LocalizedTexts["loading"];
        AutosavingWarningText.text = (string)LocalizatonManager.Instance.LocalizedTexts["autosaving_warning"];

        audioSource.Stop();

        Loading.SetActive(true);
        asyncGameLoading = SceneManager.LoadSceneAsync("hospital");
        // With allowSceneActivation false, Unity holds progress at 0.9 and does not switch scenes
        // until the flag is set true.
        asyncGameLoading.allowSceneActivation = false;

        StartCoroutine(UpdateLoadingProgressBar());

        // Yielding on the operation keeps this coroutine alive until the scene activates. The
        // separate coroutine drives the bar.
        yield return asyncGameLoading;
    }

    IEnumerator UpdateLoadingProgressBar()
    {
        while (true)
        {
            yield return null;
            // Adding 0.1 turns the held value of 0.9 into a full bar. fillAmount is clamped to the
            // range 0 to 1.
            FilledImage.fillAmount = asyncGameLoading.progress + 0.1f;

            // Progress stops at 0.9 while activation is held, so this threshold is met once the
            // load is ready and waiting. Activation is then released and the loop ends.
            if (asyncGameLoading.progress > 0.89f)
            {
                FinishGameLoading();
                break;
            }
        }
    }

    void FinishGameLoading()
    {
        asyncGameLoading.allowSceneActivation = true;
    }
}
