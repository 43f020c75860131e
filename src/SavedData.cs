/*
 * Serializable save record that JsonUtility writes and reads as JSON.
 */
using System;

[Serializable]
public class SavedData
{
    #region Events

    #endregion

    public int autoSaveIndex;
    public bool isGameFinished;
}
