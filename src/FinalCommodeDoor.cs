/*
 * Raises the note-seen event when the CommodeDoor on the same GameObject finishes opening, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class FinalCommodeDoor : MonoBehaviour
{
    private CommodeDoor commodeDoor;

    private void Awake()
    {
        commodeDoor = GetComponent<CommodeDoor>();
        commodeDoor.Opened += OnOpened;
    }


    private void OnDestroy()
    {
        commodeDoor.Opened -= OnOpened;
    }

    private void OnOpened()
    {
        EventManager.RaisePlayerHadSeenNote();
    }
}
