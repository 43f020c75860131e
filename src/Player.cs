/*
 * Drives the player's interaction and story state: health with damage and timed regeneration,
 * camera raycasts that show or hide UI buttons for keys, doors and commode doors, and scripted
 * camera turns with messages when EventManager signals story moments. Awake loads sounds and
 * subscribes six handlers to the static EventManager, and OnDestroy removes the same six so a
 * destroyed player is not called. Several coroutines are started by string name so that
 * StopCoroutine(string) can later find them. Around cutscenes, input is frozen and restored by
 * raising the disable and enable events that PlayerMovement listens for.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour 
{
	/// <summary>
	/// Raised from Death once health reaches zero; PlayerMovement subscribes to switch movement
	/// off.
	/// </summary>
	public event Action Die;
	public event Action GotDamage;
	public event Action RegenerateHealthPoint;

	[Header("Raycasting")]
	public LayerMask DoorMask;
	public LayerMask KeyMask;
	public LayerMask CommodeDoorMask;

	[Space]
	[Header("Misc")]
	public int healthPoints;
	public Transform Camera;

	/// <summary>
	/// Each flag records whether that raycast's UI button is currently shown, so the button is
	/// shown once when the ray first hits and hidden once when it stops hitting, not on every poll.
	/// </summary>
	private bool isCastingKey;
	private bool isCastingDoor;
	private bool isCastingCommodeDoor;
	private int maxHealthPoints = 5;

	public UICanvas UICanvas;
	public GameObject Key;

	private AudioClip failedToOpenLockedDoor;
	private AudioClip unlockDoorWithKey;

	/// <summary>
	/// Time.time of the last locked-door feedback, used for a two-second throttle.
	/// </summary>
	private float lastTimeFailToOpenLockedDoor;

	public bool IsGotKey;
	private AudioClip[] hitSounds;
	public Transform Transform;

	private AudioClip heartbeat;

	/// <summary>
	/// Found by name in Start after a one-second wait; LookAtFinalDoor reads it, so the first
	/// autosave cutscene depends on that lookup having run.
	/// </summary>
	private Transform finalDoor;

	private void Awake()
	{
		Transform = transform;
		healthPoints = maxHealthPoints;
		
		unlockDoorWithKey = UnityEngine.Resources.Load<AudioClip>("Audio/Sounds/Door_sounds/sound_door_key_unlock");
		failedToOpenLockedDoor = UnityEngine.Resources.Load<AudioClip>("Audio/Sounds/Door_sounds/sound_door_needKey");
		hitSounds = UnityEngine.Resources.LoadAll<AudioClip>("Audio/Sounds/Monster-hit-sounds");
		heartbeat = UnityEngine.Resources.Load<AudioClip>("Audio/Sounds/heartbeat");

		EventManager.FailedToOpenLockedDoor += OnFailedToOpenLockedDoor;
		EventManager.PlayerEnteredFinalRoom += StartCutSceneCoroutine;
		EventManager.PlayerHadSeenNote += OnSeenNote;
		EventManager.PlayerHadSeenFinalMonster += OnPlayerSeenFinalMonster;
		EventManager.MonsterDamage += ReceiveDamage;
		EventManager.AutoSave += FirstAutoSaveCutScene;
	}

	private void FirstAutoSaveCutScene(int autoSaveIndex)
	{
		// Only autosave index 1 turns the player toward the final door; other indices do nothing
		// here.
		if (autoSaveIndex != 1) return;

		StartCoroutine(FirstAutoSaveCutSceneCoroutine());
	}

	private IEnumerator  FirstAutoSaveCutSceneCoroutine()
	{
		EventManager.RaiseDisablePlayerInput();

		yield return StartCoroutine(LookAtFinalDoor());

		yield return new WaitForSeconds(0.5f);

		UICanvas.ShowMessages(new[] { (string)LocalizatonManager.Instance.LocalizedTexts["autosave_1_trigger"] });

		EventManager.RaiseEnablePlayerInput();
	}

	private IEnumerator  LookAtFinalDoor()
	{
		Vector3 targetPosition = finalDoor.position;
		// Levelling the target to the player's own height keeps the turn to the vertical axis,
		// with no pitch.
		targetPosition.y = Transform.position.y;

		Quaternion startRotation = Transform.rotation;
		Quaternion lookRotation = Quaternion.LookRotation(targetPosition - Transform.position);

		float currentTime = 0f,
			  timeToRotate = 2f;

		// Turns over 2 seconds with a quartic ease-out, so most of the turn happens early; after
		// 0.5 s the raw t is 0.25 before easing.
		while (currentTime < timeToRotate)
		{
			float t = currentTime / timeToRotate;
			t = Easings.Interpolate(t, Easings.Functions.QuarticEaseOut);
			Transform.rotation = Quaternion.Lerp(startRotation, lookRotation, t);
			
			currentTime += Time.deltaTime;
			yield return null;
		}
	}

	private void OnPlayerSeenFinalMonster()
	{
		StartCoroutine(AfterSeenMonsterCoroutine());
	}

	private IEnumerator AfterSeenMonsterCoroutine()
	{
		// The game is marked finished in the save data before the return to the menu 3 seconds
		// later.
		SaveLoadManager.Instance.savedData.isGameFinished = true;
		
		// Works only because OnSeenNote started the heartbeat with its string name.
		StopCoroutine("HeartbeatCoroutine");
		yield return new WaitForSeconds(3f);

		ToMenu();
	}

	private void OnSeenNote()
	{
		UICanvas.PauseButton.gameObject.SetActive(false);

		EventManager.RaiseDisablePlayerInput();
		StartCoroutine("HeartbeatCoroutine");
	}

	private IEnumerator HeartbeatCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			// Each beat is very quiet (volume 0.02 to 0.03) with pitch 0.9 to 1 and 1 to 1.1 s
			// between beats, so the rhythm drifts slightly.
			PlayerAudioSystem.Instance.PlayOneShot(heartbeat, UnityEngine.Random.Range(0.02f, 0.03f), UnityEngine.Random.Range(0.9f, 1f));
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.1f));
		}
	}

	private void OnDestroy()
	{
		EventManager.FailedToOpenLockedDoor   	 -= OnFailedToOpenLockedDoor;
		EventManager.PlayerEnteredFinalRoom   	 -= StartCutSceneCoroutine;
		EventManager.PlayerHadSeenNote        	 -= OnSeenNote;
		EventManager.PlayerHadSeenFinalMonster 	 -= OnPlayerSeenFinalMonster;
		EventManager.MonsterDamage				 -= ReceiveDamage;
		EventManager.AutoSave                 	 -= FirstAutoSaveCutScene;
	}

	private void StartCutSceneCoroutine()
	{
		StartCoroutine(FinalCutSceneCoroutine());
	}

	private IEnumerator FinalCutSceneCoroutine()
	{
		EventManager.RaiseDisablePlayerInput();

		// The turn completes before the message appears; commode door polling starts only after
		// input is re-enabled.
		yield return StartCoroutine(LookAtDoor());
		yield return new WaitForSeconds(0.2f);

		UICanvas.ShowMessages(new[] { (string)LocalizatonManager.Instance.LocalizedTexts["final_door_closed"] });
		yield return new WaitForSeconds(0.2f);

		EventManager.RaiseEnablePlayerInput();

		StartCoroutine("CastingCommodeDoor");
	}

	private IEnumerator LookAtDoor()
	{
		Vector3 startEulers  = Transform.eulerAngles, 
				targetEulers = new Vector3(0f, 90f, 0f);

		while(true)
		{
			// Each frame moves the Euler angles 7 times deltaTime of the remaining way toward (0,
			// 90, 0), about 12% per frame at 60 fps, and the loop ends once the difference is
			// under 1 degree.
			Transform.eulerAngles = Vector3.Lerp(Transform.eulerAngles, targetEulers, 7f * Time.deltaTime);
			
			if((Transform.eulerAngles - targetEulers).magnitude < 1f)
			{
				yield break;
			}

			yield return null;
		}
	}

	private IEnumerator Start()
	{
		// Door polling starts at once; key polling waits one second and runs only if the key is
		// not already held.
		StartCoroutine("CastingDoor");

		yield return new WaitForSeconds(1f);
		if(!IsGotKey)
		{
			StartCoroutine("CastingKey");
		}

		finalDoor = GameObject.Find("wall_ark_1 (final door)").transform;
	}

	public void ReceiveDamage()
	{
		// Damage at zero health is ignored, so death is reached once.
		if(healthPoints == 0) return;
		healthPoints--;
		PlayerAudioSystem.Instance.PlayOneShot(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)], UnityEngine.Random.Range(0.4f, 0.8f), 1f);

		if(GotDamage != null)
		{
			GotDamage.Invoke();
		}

		// Regeneration starts only on the hit that drops health from full (5 to 4); later hits
		// while it runs start no second copy. Example: hits take 5 to 4 to 3, then health is 4
		// after 5 s and 5 after 10 s, where it stops.
		if(healthPoints == maxHealthPoints - 1)
		{
			StartCoroutine("Regeneration");
		}

		if(healthPoints == 0)
		{
			// Stopped so regeneration cannot raise health after death.
			StopCoroutine("Regeneration");
			Death();
		}
	}

	public void Pause()
	{
		// With timeScale 0, WaitForSeconds waits and deltaTime-based loops in the coroutines here
		// also halt until Unpause.
		Time.timeScale = 0f;
		AudioListener.volume = 0.1f;
		EventManager.RaiseGamePaused();
	}

		public void Unpause()
	{
		Time.timeScale = 1;
		AudioListener.volume = 1f;
		UICanvas.ClosePausePanel();
		EventManager.RaiseGameUnpaused();
	}

	private void OnTriggerEnter(Collider other)
	{
		// Layers are checked in order and each branch returns, so one collider triggers at most
		// one action.
		if(other.gameObject.layer == LayerMask.NameToLayer("FinalRoomCorridor") )
		{
			EventManager.RaisePlayerEnteredFinalRoomCorridor();
			return;
		}

		if(other.gameObject.layer == LayerMask.NameToLayer("FloorRenderersTrigger"))
		{
			FloorRenderersTrigger floorTrigger = other.GetComponent<FloorRenderersTrigger>();
			if(!floorTrigger.enabled) return;
			floorTrigger.Activate();
			return;
		}

		if(other.gameObject.layer == LayerMask.NameToLayer("LinearMonsterTrigger"))
		{
			// Linear monster triggers are skipped while the standard monster is enabled.
			if(MonsterSpawner.isStandartMonsterEnabled) return;

			LinearMonsterTrigger monsterTrigger = other.GetComponent<LinearMonsterTrigger>();
			monsterTrigger.Activate();
			return;
		}		
	}

	private IEnumerator Regeneration()
	{
		// One WaitForSeconds instance is reused; health rises by one every 5 s until it equals
		// maxHealthPoints.
		YieldInstruction waiter = new WaitForSeconds(5);
		while(true)
		{
			yield return waiter;

			healthPoints++;

			if(RegenerateHealthPoint != null)
			{
				RegenerateHealthPoint.Invoke();
			}

			if(healthPoints == maxHealthPoints)
			{
				yield break;
			}
		}
	}

	private void OnFailedToOpenLockedDoor(string[] lockedMessagesIDs)
	{
		// A failure at 10.0 s gives feedback, one at 11.5 s is ignored, and one at 12.1 s gives
		// feedback again.
		if(Time.time < lastTimeFailToOpenLockedDoor + 2f) return;
		lastTimeFailToOpenLockedDoor = Time.time;

		// Null or empty IDs fall back to the generic locked-door text; otherwise UICanvas looks
		// the IDs up.
		if(lockedMessagesIDs == null || lockedMessagesIDs.Length == 0)
		{
			UICanvas.ShowMessages(new[] { (string)LocalizatonManager.Instance.LocalizedTexts["locked_default_door"] });
		}
		else
		{
			UICanvas.ShowMessagesByIDs(lockedMessagesIDs);
		}

		PlayerAudioSystem.Instance.PlayOneShot(failedToOpenLockedDoor, 0.15f, 1f);
	}

	private void CheckForPlacesBeforeAutoSaves()
	{
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			transform.position =  new Vector3(-6f, -8.4f, -19.3f);
		}
		
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			transform.position =  new Vector3(23.9f, -5.5f, -7.1f);
		}

		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			transform.position =  new Vector3(-0f, -3.8f, -16.8f);
		}
	}
	
	private IEnumerator CastingKey()
	{
		// Polls four times a second instead of every frame.
		YieldInstruction waiter = new WaitForSeconds(0.25f);
		while (true)
		{
			CheckForKey();
			yield return waiter;
		}
	}

	private void CheckForKey()
	{
		RaycastHit hit;

		if (Physics.Raycast(Camera.position, Camera.forward * 2f, out hit, 2f, KeyMask))
		{
			if (!isCastingKey)
			{  
				// The hit key object is remembered so TakeKey can destroy it.
				Key = hit.transform.gameObject;
				UICanvas.ShowInteractionButton(TakeKey);
				isCastingKey = true;
			}
		}
		else if (isCastingKey)
		{
			UICanvas.HideInteractionButton();
			isCastingKey = false;	

		}
	}

	private IEnumerator CastingDoor()
	{
		YieldInstruction waiter = new WaitForSeconds(0.25f);
		while (true)
		{
			CheckForDoor();
			yield return waiter;
		}
	}

	private void CheckForDoor()
	{
		RaycastHit hit;

		if (Physics.Raycast(Camera.position, Camera.forward * 2.5f, out hit, 2.5f, DoorMask))
		{
			// The BaseDoor may sit on the hit object or a parent; with none, or a non-interactable
			// one, nothing is shown and the flag stays false, so the door is checked again on the
			// next poll.
			BaseDoor door    = hit.transform.GetComponentInParent<BaseDoor>();

			if (!isCastingDoor)
			{
				if (door == null || !door.isInteractable)
				{
					return;
				}

				if (door.IsLocked)
				{
					// A locked door offers unlocking only when the key is held and the door is
					// tagged FinalDoor; any other locked door still gets the ordinary interaction
					// button.
					if (IsGotKey && door.CompareTag("FinalDoor"))
					{   UICanvas.ShowUnlockButton(() => UnlockDoor(door));
					}
					else
					{
						UICanvas.HideUnlockButton();
						UICanvas.ShowInteractionButton(() => door.InteractWith());
					}
				}
				else
				{
					UICanvas.ShowInteractionButton(() => door.InteractWith());
				}
				isCastingDoor = true;
			}
		}
		else if (isCastingDoor)
		{
			UICanvas.HideInteractionButton();
			isCastingDoor = false;
		}
	}

	private IEnumerator CastingCommodeDoor()
	{
		YieldInstruction waiter = new WaitForSeconds(0.25f);
		while (true)
		{
			CheckForCommodeDoor();
			yield return waiter;
		}
	}

	private void CheckForCommodeDoor()
	{
		RaycastHit hit;

		if (Physics.Raycast(Camera.position, Camera.forward * 2f, out hit, 2f, CommodeDoorMask))
		{
			CommodeDoor door = hit.transform.GetComponent<CommodeDoor>();

			// If the commode door becomes disabled while its button is shown, the button is
			// hidden; a disabled door never gets a button.
			if(door.Disabled() && isCastingCommodeDoor) 
			{
				UICanvas.HideInteractionButton();
				isCastingCommodeDoor= false;
				return;
			}

			if(door.Disabled()) return;

			if (!isCastingCommodeDoor)
			{
				UICanvas.ShowInteractionButton(() => door.InteractWith());
				isCastingCommodeDoor = true;
			}
		}
		else if (isCastingCommodeDoor)
		{
			UICanvas.HideInteractionButton();
			isCastingCommodeDoor = false;
		}
	}

	// === UIEvents === 
	public void RestartGame()
	{
		SceneManager.LoadScene("hospital");
	}

	public void ToMenu()
	{	
		// Time.timeScale and AudioListener.volume are global and persist across scene loads, so
		// any pause state is reset before the menu loads.
		Time.timeScale = 1f;
		AudioListener.volume = 1f;
		SceneManager.LoadScene("main-menu");
	}

	private void UnlockDoor(BaseDoor door)
	{
		door.IsLocked = false;
		UICanvas.HideUnlockButton();
		PlayerAudioSystem.Instance.PlayOneShot(unlockDoorWithKey, 0.2f, 1f);
		// Clearing the flag makes the next door poll treat the still-targeted door as new and show
		// its now-unlocked interaction button.
		isCastingDoor = false;
	}

	private void TakeKey()
	{
		EventManager.RaisePlayerGotKey();
		Destroy(Key);
		IsGotKey = true;
		UICanvas.ShowMessages(new[] { (string)LocalizatonManager.Instance.LocalizedTexts["exit_door_key_took"] });
		UICanvas.HideInteractionButton();
		PlayerAudioSystem.Instance.PlayPickUpSound();
		// Key polling was started by name, so it can be stopped by name once no key remains.
		StopCoroutine("CastingKey");

		// Every autosave trigger in the scene with Index 3 is activated once the key is taken.
		AutoSaveTrigger[] autoSaves = FindObjectsOfType<AutoSaveTrigger>();
		foreach (var save in autoSaves)
		{
			if(save.Index == 3)
			{
				save.Activate();
			}
		}
	}

	// === Events ===
	private void Death()
	{
		if(Die != null)
		{
			Die.Invoke();
			EventManager.RaisePlayerDeath();
		}
	}
}
