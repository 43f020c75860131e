/*
 * Creates the save/load and localization managers on new GameObjects when their Instance is null,
 * so a scene started on its own still has both.
 */
using UnityEngine;

public class EditorInitializer : MonoBehaviour
{
	private void Start()
	{
        if (SaveLoadManager.Instance == null)
		{
            GameObject saveLoadManagerObject = new GameObject("SaveLoadManager");
            saveLoadManagerObject.AddComponent<SaveLoadManager>();
        }

        if (LocalizatonManager.Instance == null)
		{
            GameObject localizatonManagerObject = new GameObject("LocalizationManager");
            localizatonManagerObject.AddComponent<LocalizatonManager>();
        }
    }
}
