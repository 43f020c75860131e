/*
 * Runs the main menu. It wires its buttons to the controller and to the settings and credits
 * panels, fills button labels from localized text while shown, and clears them when hidden.
 * Continue appears only when saved data exists with an autosave index above zero. Otherwise, Awake
 * shifts the other buttons up 100 units to fill its space. Switching panels deactivates this
 * object and activates the other, which runs this OnDisable and the target's OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

    public Button Continue;
    public Button NewGame;
    public Button OpenSettingsButton;
    public GameObject Settings;
    public Button OpenCreditsButton;
    public GameObject Credits;
    public Button Quit;
    public MainMenuController Controller;

    void Awake()
    {
        Continue.onClick.AddListener(Controller.ContinueGame);
        NewGame.onClick.AddListener(Controller.StartNewGame);
        OpenSettingsButton.onClick.AddListener(OpenSettings);
        OpenCreditsButton.onClick.AddListener(OpenCredits);
        Quit.onClick.AddListener(QuitGame);

        // This runs once, so the layout is fixed from the save state at load, and later save
        // changes do not move the buttons back.
        LocateButtonsDependentlyOnContinueAbility();
    }

    void LocateButtonsDependentlyOnContinueAbility()
    {
        // This is the inverse of the Continue check in UpdateUIControls, so the gap is closed
        // exactly when Continue is hidden.
        if (SaveLoadManager.Instance.savedData == null ||
            SaveLoadManager.Instance.savedData.autoSaveIndex == 0)
        {
            Vector3 pos = NewGame.GetComponent<RectTransform>().anchoredPosition3D;
            pos.y += 100.0f;
            NewGame.GetComponent<RectTransform>().anchoredPosition3D = pos;
            pos = OpenSettingsButton.GetComponent<RectTransform>().anchoredPosition3D;
            pos.y += 100.0f;
            OpenSettingsButton.GetComponent<RectTransform>().anchoredPosition3D = pos;
            pos = OpenCreditsButton.GetComponent<RectTransform>().anchoredPosition3D;
            pos.y += 100.0f;
            OpenCreditsButton.GetComponent<RectTransform>().anchoredPosition3D = pos;
            pos = Quit.GetComponent<RectTransform>().anchoredPosition3D;
            pos.y += 100.0f;
            Quit.GetComponent<RectTransform>().anchoredPosition3D = pos;
        }
    }

    void OnEnable()
    {
        UpdateUIControls();
    }

    void OnDisable()
    {
        //Continue is not active sometimes
        ResetUIControls();
    }

    void ResetUIControls()
    {
        // Continue is cleared only when visible. When the save state hides it, its label is never
        // set.
        if (Continue.gameObject.activeInHierarchy)
        {
            Continue.GetComponentInChildren<Text>().text = string.Empty;
        }

        NewGame.GetComponentInChildren<Text>().text = string.Empty;
        OpenSettingsButton.GetComponentInChildren<Text>().text = string.Empty;
        OpenCreditsButton.GetComponentInChildren<Text>().text = string.Empty;
        Quit.GetComponentInChildren<Text>().text = string.Empty;
    }

    void UpdateUIControls()
    {
        if (SaveLoadManager.Instance.savedData != null &&
            SaveLoadManager.Instance.savedData.autoSaveIndex > 0)
        {
            Continue.gameObject.SetActive(true);
            Continue.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["continue"];
        }
        else
        {
            Continue.gameObject.SetActive(false);
        }

        // Labels are reapplied on every enable, so a language chosen in Settings shows here on
        // return.
        NewGame.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["new_game"];
        OpenSettingsButton.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["settings"];
        OpenCreditsButton.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["credits"];
        Quit.GetComponentInChildren<Text>().text = (string)LocalizatonManager.Instance.LocalizedTexts["quit"];
    }

    void OpenSettings()
    {
        gameObject.SetActive(false);
        Settings.SetActive(true);
    }

    void OpenCredits()
    {
        gameObject.SetActive(false);
        Credits.SetActive(true);
    }

    void QuitGame()
    {
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }
}
