/*
 * A static hub of game-wide events, each paired with a Raise method that invokes the event only
 * when at least one handler is subscribed, so raising with no listeners does nothing. Components
 * subscribe in Awake and unsubscribe in OnDestroy, as FloorRenderersController and
 * TouchScreenInput do. Because the events are static, a handler left subscribed keeps its object
 * referenced after that object's scene is gone. SingleDoor is one sender here, raising the
 * locked-door and screamer events.
 */
using System;
using UnityEngine;

public static class EventManager
{
	public static event Action<string[]> FailedToOpenLockedDoor;

	/// <summary>
	/// SingleDoor.Open calls this instead of opening a locked door, passing the door's
	/// LockedMessagesIDs array unchanged.
	/// </summary>
	public static void RaiseFailedToOpenLockedDoor(string[] lockedMessagesIDs)
	{
		if(FailedToOpenLockedDoor != null)
		{
			FailedToOpenLockedDoor(lockedMessagesIDs);
		}
	}

	public static event Action<int> AutoSave;

	public static void RaiseAutoSave(int index)
	{
		if(AutoSave != null)
		{
			AutoSave(index);
		}
	}

	public static event Action PlayerDeath;

	public static void RaisePlayerDeath()
	{
		if(PlayerDeath != null)
		{
			PlayerDeath();
		}
	}

	public static event Action PlayerEnteredFinalRoomCorridor;

    public static void RaisePlayerEnteredFinalRoomCorridor()
	{
		if(PlayerEnteredFinalRoomCorridor != null)
		{
			PlayerEnteredFinalRoomCorridor();
		}
	}

    public static event Action PlayerEnteredFinalRoom;

	public static void RaisePlayerEnteredFinalRoom()
	{
		if (PlayerEnteredFinalRoom != null)
		{
			PlayerEnteredFinalRoom();
		}
	}

	/// <summary>
	/// TouchScreenInput fades its joystick out and stops it taking raycasts on this event, and
	/// reverses that on EnablePlayerInput.
	/// </summary>
	public static event Action DisablePlayerInput;

	public static void RaiseDisablePlayerInput()
	{
		if(DisablePlayerInput != null)
		{
			DisablePlayerInput();
		}
	}

	public static event Action EnablePlayerInput;

	public static void RaiseEnablePlayerInput()
	{
		if(EnablePlayerInput != null)
		{
			EnablePlayerInput();
		}
	}

	public static event Action SpawnPlayer;

	public static void RaiseSpawnPlayer()
	{
		if(SpawnPlayer != null)
		{
			SpawnPlayer();
		}
	}

	public static event Action GameFinished;

	public static void RaiseGameFinished()
	{
		if(GameFinished != null)
		{
			GameFinished();
		}
	}

	/// <summary>
	/// FloorRenderersController handles this by hiding every floor from 0 to 3 except the given
	/// one; a value outside 0 to 3 hides all four.
	/// </summary>
	public static event Action<int> StartFloorDetected;

	public static void RaiseStartFloorDetected(int floor)
	{
		if(StartFloorDetected != null)
		{
			StartFloorDetected(floor);
		}
	}

	public static event Action PlayerHadSeenNote;

	public static void RaisePlayerHadSeenNote()
	{
		if(PlayerHadSeenNote != null )
		{
			PlayerHadSeenNote();
		}
	}

	public static event Action PlayerHadSeenFinalMonster;

	public static void RaisePlayerHadSeenFinalMonster()
	{
		if(PlayerHadSeenFinalMonster != null)
		{
			PlayerHadSeenFinalMonster();
		}
	}

	public static event Action<Transform> PlayerUsedMonsterTrigger;

	public static void RaisePlayerUsedMonsterTrigger(Transform trigger)
	{
		if (PlayerUsedMonsterTrigger != null)
		{
			PlayerUsedMonsterTrigger(trigger);
		}
	}


	public static event Action MonsterDamage;

	public static void RaiseMonsterDamage()
	{
		if(MonsterDamage != null)
		{
			MonsterDamage();
		}
	}

	public static event Action GamePaused;

	public static void RaiseGamePaused()
	{
		if(GamePaused != null)
		{
			GamePaused();
		}
	}

	public static event Action GameUnpaused;

	public static void RaiseGameUnpaused()
	{
		if(GameUnpaused != null)
		{
			GameUnpaused();
		}
	}

	/// <summary>
	/// SingleDoor.FastClose raises this right after starting its slam.
	/// </summary>
	public static event Action ScreamerOneShotRequest;

	public static void RaiseScreamerOneShotRequest()
	{
		if(ScreamerOneShotRequest != null)
		{
			ScreamerOneShotRequest();
		}
	}

	public static event Action PlayerGotKey;

	public static void RaisePlayerGotKey()
	{
		if (PlayerGotKey != null)
		{
			PlayerGotKey();
		}
	}
}
