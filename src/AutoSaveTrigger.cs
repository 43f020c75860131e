/*
 * Acts as a checkpoint. When the player enters while IsWorks is set, it raises the autosave event
 * with Index and destroys itself half a second later. Only Index 1 starts armed, and others wait
 * for Activate. Loading a later save calls Deactivate instead, which unlocks the listed doors,
 * destroys the listed objects and removes the trigger.
 */
using System;
using UnityEngine;

/// <summary>
/// Allows autoproggress to save.
/// </summary>
public class AutoSaveTrigger : MonoBehaviour
{
    public int Index;
    public Transform TransformForPlayerSpawn;

    [HideInInspector]
    public bool IsWorks;

    [Header("Deactivation for loading from future autosaves")]

    public BaseDoor[] DoorsToUnlock;
    public GameObject[] ObjectsToDestroy;

    private void Awake()
    {
        if (Index == 1)
        {
            IsWorks = true;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // For example, a saved index of 2 makes triggers 1 and 2 return here, while trigger 3
            // can still save.
            if(SaveLoadManager.Instance.savedData.autoSaveIndex>= Index)
            {
                return;
            }
            if (IsWorks)
            {
                Debug.Log("Save by trigger index: " + Index);
                Save();
            }
        }
    }

    public void Activate()
    {
        IsWorks = true;
    }

    private void Save()
    {
        EventManager.RaiseAutoSave(Index);
        Destroy(gameObject,0.5f);
    }

    public void Deactivate()
    {
        foreach (var door in DoorsToUnlock)
        {
            door.IsLocked = false;
        }
        foreach(var go in ObjectsToDestroy)
        {
            Destroy(go);
        }
        Destroy(gameObject, 0.5f);
    }
}
