/*
 * Checks once per frame until the save and localization singletons both report loaded, then loads
 * the main-menu scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GeneralInitializer : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return new WaitUntil(() => SaveLoadManager.Instance.IsLoaded);
		yield return new WaitUntil(() => LocalizatonManager.Instance.IsLoaded);

		LoadMainMenu();
	}

	private void LoadMainMenu()
	{
		SceneManager.LoadScene("main-menu");
	}
}
