/*
 * Drives the HUD of the Player it sits under: context buttons, timed text messages, damage
 * splashes, the autosave spinner, and the death and pause panels. Awake wires handlers to the
 * player's Die, GotDamage and RegenerateHealthPoint events and to static EventManager events, and
 * OnDestroy removes them. Start waits two seconds, shows a message chosen by the saved autosave
 * index, and either starts or defers the periodic reminder to reach the exit. All messages share
 * one output, and each ShowMessages call cuts off the sequence in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class UICanvas : MonoBehaviour
{
    //Button which appears when we can unlock the ellie's door
    public Button Unlock;

    //Button which appears when we can get in interaction with something
    public Button Interaction;

    //Icon which appears during autosave
    public RectTransform AutoSaveTransform;

    //Text output when player is close to interactable element
    public Text Message;
    /// <summary>
    /// Fetched from Message in Awake; message fades are done on this group's alpha.
    /// </summary>
    private CanvasGroup messageCanvasGroup;

    //Flag which shows if some message already showing
    private bool isMessageShowing = false;

    //Coroutine which show all messages
    private Coroutine messagesCoroutine;

    //Coroutine which show one message
    private Coroutine messageCoroutine;

    //Panel which appears after player's death
    public GameObject DeathPanel;

    public Text RestartButtonText;
    public Text MenuButtonText;

    //Player reference
    private Player player;

    //Images which appears during player's taking damages
    public Image[] damageSplashes;

    //List for showing active damage splashes
    private List<Image> activeDamageSplashes;

    //Black image during player's death
    public GameObject BlackImage;

    //Button for pausing the game
    public Button PauseButton;

    public GameObject PausePanel;

    public Text ToMenuButtonText;

    public Text BackButtonText;

    public Text AutoSaveText;

    private void Awake()
    {
        //Initialize player reference
        player = GetComponentInParent<Player>();

        //Subscribe on events
        EventManager.AutoSave += ShowAutoSaveIcon;

        EventManager.PlayerEnteredFinalRoomCorridor += ShowFinalCorridorMessage;

        // These player subscriptions dereference the Player found with GetComponentInParent, so
        // this canvas must sit under a Player.
        player.Die += ShowDeathPanel;

        player.GotDamage += OnGotPlayerDamage;

        player.RegenerateHealthPoint += OnRegenerateHealthPoint;

        // AutoSave has two handlers: the spinner icon and the autosave message.
        EventManager.AutoSave += AutoSaveMessage;

        EventManager.PlayerHadSeenNote += OnPlayerHadSeenFinalNote;

        messageCanvasGroup = Message.GetComponent<CanvasGroup>();

        AutoSaveTransform.gameObject.SetActive(false);

        HideInteractionButton();
        HideUnlockButton();

        // 4 is only an initial capacity; the real bound is the number of damageSplashes.
        activeDamageSplashes = new List<Image>(4);

        EventManager.GamePaused += OpenPausePanel;
        EventManager.GameUnpaused += ClosePausePanel;

        // The same corridor event both shows the final message and stops the exit reminders.
        EventManager.PlayerEnteredFinalRoomCorridor += StopRemindAboutExit;
    }

    public void OpenPausePanel()
    {
        PausePanel.SetActive(true);
        ToMenuButtonText.text = LocalizatonManager.Instance.LocalizedTexts["to_menu"];
        BackButtonText.text = LocalizatonManager.Instance.LocalizedTexts["resume"];
    }

    public void ClosePausePanel()
    {
        PausePanel.SetActive(false);
    }
    
    private void OnPlayerHadSeenFinalNote()
    {
        ShowMessages(LocalizatonManager.Instance.LocalizedTexts["final_note_found"]);
    }
    
    private void Start()
    {
        StartCoroutine(ShowStartMessage());
    }

    private void AutoSaveMessage(int autoSaveIndex)
    {
        // Only autosave index 2 shows a message as it happens; other indices get just the icon.
        if (autoSaveIndex == 2)
        {
            ShowMessagesByIDs("autosave_2_1_onload", "autosave_2_2_onload");
            return;
        }
    }

    private IEnumerator ShowStartMessage()
    {
        yield return new WaitForSeconds(2f);

        // Index 3 starts the exit reminders at once; any other index defers them until
        // PlayerGotKey fires.
        if (SaveLoadManager.Instance.savedData.autoSaveIndex == 3)
        {
            StartRemindAboutExit();
        }
        else
        {
            EventManager.PlayerGotKey += StartRemindAboutExit;
        }

        // Indices 0 to 3 each show their own load message, and any other index shows none.
        if (SaveLoadManager.Instance.savedData.autoSaveIndex == 0)
        {
            ShowMessagesByIDs("new_game_1");

            yield break;
        }

        if (SaveLoadManager.Instance.savedData.autoSaveIndex == 1)
        {
            ShowMessagesByIDs("autosave_1_onload", "morgue_nearby");

            yield break;
        }

        if (SaveLoadManager.Instance.savedData.autoSaveIndex == 2)
        {
            ShowMessagesByIDs("autosave_2_1_onload", "autosave_2_2_onload");

            yield break;
        }

        if (SaveLoadManager.Instance.savedData.autoSaveIndex == 3)
        {
            ShowMessagesByIDs("autosave_3_onLoad");

            yield break;
        }
    }

    private void ShowFinalCorridorMessage()
    {
        ShowMessages(LocalizatonManager.Instance.LocalizedTexts["final_corridor"]);
    }

    private void OnRegenerateHealthPoint()
    {
        // Index 0 is the splash that has stayed in the active list longest, since new ones are
        // appended.
        StartCoroutine(MoveBloodToAlpha(activeDamageSplashes[0]));
    }

    private IEnumerator MoveBloodToAlpha(Image img)
    {
        // Alpha drops by one per second of frame time, so a fully opaque splash reaches the 0.05
        // cutoff in about 0.95 s; it then leaves the active list and is hidden, which frees it for
        // OnGotPlayerDamage.
        while (img.color.a > 0.05f)
        {
            var clr = img.color;
            clr.a -= Time.deltaTime;
            img.color = clr;
            yield return null;
        }

        activeDamageSplashes.Remove(img);
        img.gameObject.SetActive(false);
    }

    private void OnGotPlayerDamage()
    {
        if (player.healthPoints == 0)
        {
            return;
        }

        // Activates the first splash in array order that is not already active and makes it fully
        // opaque; when every splash is active, the hit adds nothing.
        foreach (var splash in damageSplashes)
        {
            if (!activeDamageSplashes.Contains(splash))
            {
                splash.gameObject.SetActive(true);
                activeDamageSplashes.Add(splash);
                splash.color = new Color(splash.color.r, splash.color.g, splash.color.b, 1f);
                break;
            }
        }
    }
	
    private void ShowDeathPanel()
    {
        DeathPanel.SetActive(true);
        RestartButtonText.text = LocalizatonManager.Instance.LocalizedTexts["restart"];
        MenuButtonText.text = LocalizatonManager.Instance.LocalizedTexts["to_menu"];
    }
    
    //Unsubscribe from events
    private void OnDestroy()
    {
        EventManager.AutoSave -= ShowAutoSaveIcon;
        player.Die -= ShowDeathPanel;
        player.GotDamage -= OnGotPlayerDamage;
        player.RegenerateHealthPoint -= OnRegenerateHealthPoint;
        EventManager.PlayerEnteredFinalRoomCorridor -= ShowFinalCorridorMessage;
        EventManager.AutoSave -= AutoSaveMessage;
        EventManager.PlayerHadSeenNote -= OnPlayerHadSeenFinalNote;
        EventManager.GamePaused -= OpenPausePanel;
        EventManager.GameUnpaused -= ClosePausePanel;

        EventManager.PlayerEnteredFinalRoomCorridor -= StopRemindAboutExit;
        EventManager.PlayerGotKey -= StartRemindAboutExit;
    }

    #region Unlock Button
    //Sets active unlock button and attaches unlocking method to it
    public void ShowUnlockButton(UnityAction unlockMethod)
    {
        // Listeners accumulate: a second Show before a Hide leaves both methods attached, and only
        // HideUnlockButton clears them.
        Unlock.onClick.AddListener(unlockMethod);
        Unlock.gameObject.SetActive(true);
    }
    
    //Reset callbacks and sets inactive unlock button
    public void HideUnlockButton()
    {
        Unlock.onClick.RemoveAllListeners();
        Unlock.gameObject.SetActive(false);
    }
    #endregion

    #region Interaction Button
    //Sets active interaction button and attaches interaction method to it
    public void ShowInteractionButton(UnityAction interactionMethod)
    {
        // As with Unlock, listeners stack until HideInteractionButton removes all of them.
        Interaction.onClick.AddListener(interactionMethod);
        Interaction.gameObject.SetActive(true);
    }
    //Reset callbacks and sets inactive interactiom button
    public void HideInteractionButton()
    {
        Interaction.onClick.RemoveAllListeners();
        Interaction.gameObject.SetActive(false);
    }
    #endregion

    #region Message Part
    //Show messages one after another
    public void ShowMessages(params string[] messagesToShow)
    {
        // A running sequence is stopped and its text cleared before the new one starts, so only
        // the latest call's messages play.
        if (isMessageShowing)
        {
            BreakMessage();
            isMessageShowing = false;
        }

        isMessageShowing = true;

        // The handle is kept so BreakMessage can stop this exact sequence.
        messagesCoroutine = StartCoroutine(ShowMessagesCoroutine(messagesToShow));
    }

    public void ShowMessagesByIDs(params string[] messagesIDs)
    {
        var messagesToShow = new string[messagesIDs.Length];

        for (int i = 0; i < messagesIDs.Length; i++)
        {
            // IDs are resolved through the localization dictionary in the order given.
            messagesToShow[i] = LocalizatonManager.Instance.LocalizedTexts[messagesIDs[i]];
        }

        ShowMessages(messagesToShow);
    }

    //Show all messages and exit
    private IEnumerator ShowMessagesCoroutine(params string[] messagesToShow)
    {
        foreach (var message in messagesToShow)
        {
            messageCoroutine = StartCoroutine(ShowMessageCoroutine(message));
            // Yielding the nested coroutine waits for each message to finish before the next
            // starts; the stored handle lets BreakMessage stop it too.
            yield return messageCoroutine;
        }

        // Marks the output free, so the next ShowMessages call has nothing to break.
        isMessageShowing = false;
        ClearMessage();
    }

    //Breaks show message coroutines
    private void BreakMessage()
    {
        // Stopping only the outer coroutine would leave the current message fading on its own, so
        // both are stopped.
        StopCoroutine(messagesCoroutine);
        StopCoroutine(messageCoroutine);
        ClearMessage();
    }

    //Clear message output
    private void ClearMessage()
    {
        Message.text = string.Empty;
        messageCanvasGroup.alpha = 0f;
    }

    //Show one message and exit
    private IEnumerator ShowMessageCoroutine(string message)
    {
        Message.text = message;
        float currentTime = 0f;
        float maxTime = 0.5f;

        while (currentTime < maxTime)
        {
            float t = currentTime / maxTime;
            // Adding 0.1 makes the fade start at alpha 0.1 and reach full once t hits 0.9, about
            // 0.45 s in; Mathf.Lerp clamps t above 1.
            messageCanvasGroup.alpha = Mathf.Lerp(0f, 1f, t + 0.1f);

            currentTime += Time.deltaTime;
            yield return null;
        }

        // The hold is 0.1 s per character, clamped to 2–6 s; e.g. a 30-character message stays 3 s
        // and a 10-character one stays 2 s.
        yield return new WaitForSeconds(Mathf.Clamp(Message.text.Length * 0.1f, 2f, 6f));

        currentTime = 0f;

        while (currentTime < maxTime)
        {
            float t = currentTime / maxTime;
            messageCanvasGroup.alpha = Mathf.Lerp(1f, 0f, t + 0.1f);

            currentTime += Time.deltaTime;
            yield return null;
        }

        // Alpha stays wherever the last frame left it; ClearMessage zeroes it once the whole
        // sequence ends.
        Message.text = string.Empty;
    }
    #endregion

    #region Autosave Icon
    //Start coroutine to show autosaving icon
    private void ShowAutoSaveIcon(int autoSaveIndex)
    {
        // Every autosave shows the localized label and the spinner, which hides itself after one
        // turn.
        AutoSaveText.gameObject.SetActive(true);
        AutoSaveText.text = LocalizatonManager.Instance.LocalizedTexts["autosaving"];

        AutoSaveTransform.gameObject.SetActive(true);

        StartCoroutine(AutoSaveIconCoroutine());
    }

    //Coroutine to show autoaving icon
    private IEnumerator AutoSaveIconCoroutine()
    {
        // eulerAngles.z reads 0–360, so the first step from 0 wraps to just under 360; the
        // do-while takes that step before testing.
        do
        {
            // At -100 degrees per second, one full turn takes about 3.6 s.
            AutoSaveTransform.Rotate(0f, 0f, -100f * Time.deltaTime);
            yield return null;
        } while (AutoSaveTransform.eulerAngles.z > 180f);

        // The first loop carries the icon down through 180 and this one on to about 0, so it
        // completes one full turn before hiding.
        while (AutoSaveTransform.eulerAngles.z > 1f)
        {
            AutoSaveTransform.Rotate(0f, 0f, -100f * Time.deltaTime);
            yield return null;
        }

        AutoSaveTransform.gameObject.SetActive(false);
        AutoSaveText.gameObject.SetActive(false);
    }
    #endregion

    private void StartRemindAboutExit()
    {
        // Started by name so that StopRemindAboutExit can stop it by the same name.
        StartCoroutine("NeedToGoToExitCoroutine");
    }

    private void StopRemindAboutExit()
    {
        StopCoroutine("NeedToGoToExitCoroutine");
    }

    private IEnumerator NeedToGoToExitCoroutine()
    {
        int counter = 1;

        while (true)
        {
            // Every 20 s shows the next reminder, cycling through IDs ending _1, _2 and _3 and
            // back to _1, until the final corridor is entered.
            yield return new WaitForSeconds(20);

            ShowMessagesByIDs($"have_key_go_to_exit_{counter}");
            counter++;

            if (counter == 4)
            {
                counter = 1;
            }
        }
    }
}
