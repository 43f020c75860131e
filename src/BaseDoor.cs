/*
 * Abstract door contract: a lock flag, locked-message IDs, and open, close and interact
 * operations.
 */
using UnityEngine;

public abstract class BaseDoor : MonoBehaviour
{
    public bool isInteractable = true;
    public bool IsLocked;

    public string[] LockedMessagesIDs;

    public abstract void Open();
    
    public abstract void Close();

    public abstract void InteractWith();
}
