/*
 * Loads the button-click and selection clips once and plays them as one-shots on the AudioSource
 * of the same object, so overlapping sounds do not cut each other off. The click plays at 0.9
 * volume and the selection sound at full volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUISoundsAudioSource : MonoBehaviour {

    AudioSource source;
    AudioClip buttonClick, select;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        buttonClick = Resources.Load<AudioClip>("Audio/Sounds/button-click");
        select = Resources.Load<AudioClip>("Audio/Sounds/select");
    }

    public void PlayButtonClickSound()
    {
        source.PlayOneShot(buttonClick, 0.9f);
    }

    public void PlaySelectionSound()
    {
        source.PlayOneShot(select);
    }
}
