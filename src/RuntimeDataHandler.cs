/*
 * Applies the loaded autosave to the scene by choosing the player spawn transform and announcing
 * the starting floor. Start waits until the end of the frame, finds the SaveLoadManager and
 * applies its data, and each SpawnPlayer event applies it again. With no data, or an index of 0,
 * PlayerSpawn receives null and the third floor is announced.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Allows load saved data. Uses autosave triggers.
/// </summary>
public class RuntimeDataHandler : MonoBehaviour
{
    #region Events

    public event Action<Transform> PlayerSpawn;
    #endregion

    private SaveLoadManager saveLoadManager;
    public AutoSaveTrigger[] AutoSaveTriggers;

    void Awake()
    {
        EventManager.SpawnPlayer += RenewData;
    }

    void OnDestroy()
    {
        EventManager.SpawnPlayer -= RenewData;
    }

    IEnumerator Start()
    {
        // The wait gives other objects time to run Awake and Start before the manager is looked
        // up.
        yield return new WaitForEndOfFrame();
        saveLoadManager = FindObjectOfType<SaveLoadManager>();
        if (saveLoadManager == null)
        {
            yield break;
        }           
        RenewData();
    }

    private void RenewData()
    {
        RenewData(saveLoadManager.savedData);
    }

    private void RenewData(SavedData data)
    {
        if (data == null || data.autoSaveIndex==0)
        {
            PlayerSpawn(null);
            EventManager.RaiseStartFloorDetected(FloorNumber.ThirdFloor);
            return;
        }
        if (data.autoSaveIndex > 0)
        {
            // Triggers are stored in save order, so index n spawns at element n-1. For example,
            // index 2 uses AutoSaveTriggers[1].
            PlayerSpawn(AutoSaveTriggers[data.autoSaveIndex - 1].TransformForPlayerSpawn);
        }
        // Each case deactivates every trigger up to the saved one, so earlier checkpoints cannot
        // save again and their doors and objects are cleared. Index 3 also gives the player the
        // key, and larger indices only set the spawn point.
        switch (data.autoSaveIndex)
        {
            case 0:
                return;
            case 1:
                AutoSaveTriggers[0].Deactivate();
                EventManager.RaiseStartFloorDetected(FloorNumber.FirstFloor);
                break;
            case 2:
                AutoSaveTriggers[0].Deactivate();
                AutoSaveTriggers[1].Deactivate();
                EventManager.RaiseStartFloorDetected(FloorNumber.SecondFloor);
                break;
            case 3:
                AutoSaveTriggers[0].Deactivate();
                AutoSaveTriggers[1].Deactivate();
                AutoSaveTriggers[2].Deactivate();
                FindObjectOfType<Player>().IsGotKey = true;
                EventManager.RaiseStartFloorDetected(FloorNumber.SecondFloor);
                break;
            default:
                break;
        }
    }
}
