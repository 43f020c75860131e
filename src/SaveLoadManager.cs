/*
 * Keeps one persistent copy of the save data. Awake loads the JSON file from the persistent data
 * path, and each autosave event rewrites that file with the new index. Other code reads savedData
 * through Instance.
 */
using System;
using System.IO;
using UnityEngine;
/// <summary>
/// Saves and loads data
/// </summary>
public class SaveLoadManager : MonoBehaviour
{   
    public static SaveLoadManager Instance {
        get { return instance; }
    }
    private static SaveLoadManager instance = null;

    #region Events
    #endregion

    private string savedDataPath;
    [HideInInspector]
    public SavedData savedData;

    [HideInInspector]
    public bool IsLoaded;

    private void Awake()
    {
        
        savedDataPath = Application.persistentDataPath + "/saveddata.data";
        DontDestroyOnLoad(this);
        // A newer manager destroys the older one's object and takes over the static slot, so the
        // copy loaded most recently wins.
        if (instance != null)
        {
            Destroy(instance.gameObject);              
        }
        instance = this;
        Load();
        EventManager.AutoSave += OnAutoSave;
    }

    void OnDestroy()
    {
        EventManager.AutoSave -= OnAutoSave;
    }

    private void OnAutoSave(int index)
    {
        if (index == 1)
        {
            // Index 1 starts a fresh run, so fields such as isGameFinished go back to their
            // defaults before saving.
            savedData = new SavedData();
        }
        savedData.autoSaveIndex = index;
        Save();
    }

    public void ResetData()
    {
        if (File.Exists(savedDataPath))
        {
            File.Delete(savedDataPath);
        }
        savedData = new SavedData();
    }
                                                                                                 
    private void Save()
    {
        // The whole object is serialized and replaces the file contents on each save.
        File.WriteAllText(savedDataPath, JsonUtility.ToJson(savedData));
    }

    private void Load()
    {
        if(File.Exists(savedDataPath))
        {
            try
            {
                // An unreadable file can either throw ArgumentException or produce null. Both
                // cases fall back to an empty SavedData, so savedData is set after Load.
                savedData = JsonUtility.FromJson<SavedData>(File.ReadAllText(savedDataPath));
            }
            catch (ArgumentException)
            {
                savedData = null;
            }
            if (savedData == null)
            {
                savedData = new SavedData();
            }
        }
        else
        {
            savedData = new SavedData();
        
        }
        // IsLoaded is set on every path, including a missing or unreadable file.
        IsLoaded = true;
    }
}
