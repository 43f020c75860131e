/*
 * Owns one monster instance and hides it at a fixed point until a monster-call trigger fires. The
 * trigger warps it to a random child of the trigger, enables it and switches the music. Losing
 * sight sends it to a random spawn point and starts a timed disable, and regaining sight cancels
 * that timer. The static isMonsterEnabled flag is read by other code and reset in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MonsterSpawner : MonoBehaviour
{
    [SerializeField] private Transform monsterHidePoint;

    private Transform[] spawnPoints;
    private GameObject monsterPrefab;
    private Monster monster;
    /// <summary>
    /// Static, so it outlives this object; Awake and OnDestroy reset it so a reloaded scene starts
    /// with no active monster.
    /// </summary>
    private static bool isMonsterEnabled;
    public static bool isStandartMonsterEnabled = false;
    private Player player;

    public event Action MonsterAppear;

    private void Awake()
    {
        if (monsterHidePoint == null)
        {
            Debug.LogError($"Null here");
            // Returning here leaves monster null, so Start logs an error and never subscribes.
            return;
        }
        isMonsterEnabled = false;
        monsterPrefab = Resources.Load<GameObject>("Horror Monster");
        if (monsterPrefab != null)
        {
            monster = Instantiate(monsterPrefab).GetComponent<Monster>();
            monster.transform.position = monsterHidePoint.position;
        }

		EventManager.PlayerEnteredFinalRoomCorridor += Destroy;
    }

    public static bool IsMonsterEnabled()
    {
        return isMonsterEnabled;
    }
    private void Destroy()
    {
        Destroy(gameObject);
    }

    private IEnumerator Start()
    {
        if (monster == null)
        {
            Debug.Log($"Monster: {monster}");
            Debug.LogError($"Null here");
            yield break;
        }
        
        EventManager.PlayerUsedMonsterTrigger += OnPlayerUseMonsterCallTrigger;
        monster.PlayerOutOfSight += OnPlayerOutOfMonsterVision;
        monster.PlayerInOfSight += OnPlayerInMonsterVision;

        MonsterAppear.ActionSafeCall();
    }

    private void OnDestroy()
    {
        isMonsterEnabled = false;
        monsterPrefab = null;
        isStandartMonsterEnabled = false;
        if (monster != null)
        {
            monster.PlayerOutOfSight -= OnPlayerOutOfMonsterVision;
            monster.PlayerInOfSight -= OnPlayerInMonsterVision;
        }
        EventManager.PlayerEnteredFinalRoomCorridor -= Destroy;
        EventManager.PlayerUsedMonsterTrigger -= OnPlayerUseMonsterCallTrigger;
    }

    public void OnPlayerUseMonsterCallTrigger(Transform usedTrigger)
	{

        if (monster == null || usedTrigger == null)
        {
            Debug.LogError($"Null here");
            return;
        }
        // Only one summon runs at a time, and further triggers are ignored until DisableMonster
        // finishes.
        if (isMonsterEnabled) { return; }
        // GetComponentsInChildren includes the trigger's own transform at index 0, so a trigger
        // needs at least one child to pass the length check.
        spawnPoints = usedTrigger.GetComponentsInChildren<Transform>();
        if (spawnPoints.Length < 2)
        {
            Debug.LogError("No spawn points.");
            return;
        }
        // The lower bound is 1 and the upper bound is exclusive, so with three children the index
        // is 1, 2 or 3 and never the trigger itself.
        var randomSpawnIndex = Random.Range(1, spawnPoints.Length);
        monster.WarpAgent(spawnPoints[randomSpawnIndex].position);
        monster.Enable();
        isMonsterEnabled = true;
        isStandartMonsterEnabled = true;
        PlayerAudioSystem.Instance.FromMainToMonsterTheme();
        PlayerAudioSystem.Instance.PlaySoundVoiceMonster();

        monster.StartStepsSoundCoroutine();
    }

    private void OnPlayerOutOfMonsterVision()
    {
        if (monster == null || spawnPoints == null)
        {
            Debug.LogError($"Null here");
            return;
        }

        // Here index 0 is allowed, so the trigger's own position is also a possible destination.
        var randomSpawnIndex = Random.Range(0, spawnPoints.Length);
        monster.SetDestination(spawnPoints[randomSpawnIndex].position);
        // Started by name so OnPlayerInMonsterVision can cancel it by name.
        StartCoroutine("DisableMonster");
    }

    private void OnPlayerInMonsterVision()
	{
        if (monster == null)
        {
            Debug.LogError($"Null here");
            return;
        }

        StopCoroutine("DisableMonster");
    }

    private IEnumerator DisableMonster()
    {
        if (monsterHidePoint != null)
        {
            // The monster gets timeToDisable seconds out of sight before it is hidden; regaining
            // sight stops the coroutine during this wait.
            yield return new WaitForSeconds(monster.timeToDisable);
            monster.Disable();
            monster.transform.position = monsterHidePoint.position;
            isMonsterEnabled = false;
            isStandartMonsterEnabled = false;
            PlayerAudioSystem.Instance.FromMonsterToMainTheme();
        }
    }
}
