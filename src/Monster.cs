/*
 * Chases the player with a NavMeshAgent and connects child trigger zones to its animation and
 * movement. Awake caches components, adds a damage event to the Attack clip and leaves the agent
 * off. Start subscribes to the vision and damage zones and finds the player after one second.
 * Update steers toward the player only while the agent is on and the vision flag is set. The
 * damage zone switches between attacking in place and walking with step sounds, while Enable,
 * Disable, warping and destinations are driven from outside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Monster : MonoBehaviour
{
    private MonsterVisionZone visionZone;
    private PlayerDamageZone damageZone;
    private NavMeshAgent agent;
    private new Animation animation;
    private Transform playerTransform;
    private AudioSource audioSource;

    public float timeToDisable;

    public Vector3 CurrentPosition => transform.position;

    public event Action PlayerOutOfSight;
    public event Action PlayerInOfSight;

    private void Awake()
    {
        Initialize();
        // Unity animation events call the named method on this GameObject, so GiveDamageToPlayer
        // runs 1.2 seconds into each Attack playback.
        AddEventToAnimation(AnimationType.ATTACK, "GiveDamageToPlayer", 1.2f);
        
        SetActiveNavmeshAgent(false);
        EventManager.PlayerDeath += OnPlayerDeath;
        // These are static subscriptions, and OnDestroy removes them so a destroyed monster is not
        // called again.
        EventManager.PlayerEnteredFinalRoomCorridor += Destroy;
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }

    private void OnPlayerDeath()
    {
        Disable();
    }

    private IEnumerator StepsSoundCoroutine()
    {
        while (true)
        {
            // A step sounds every 0.8 seconds with slightly random pitch and volume, so repeats do
            // not sound identical.
            yield return new WaitForSeconds(0.8f);
            audioSource.pitch = UnityEngine.Random.Range(0.8f, 1.0f);
            audioSource.volume = UnityEngine.Random.Range(0.8f, 1.0f);
            audioSource.Play();
        }
    }

    private IEnumerator Start()
    {
        audioSource.clip = Resources.Load<AudioClip>("Audio/Sounds/monster-step");
        SetAnimation(AnimationType.STAND_NO_MOVE);
        if (visionZone == null || damageZone == null)
        {
            Debug.LogError($"Null here");
            yield break;
        }

        visionZone.PlayerAppear += OnPlayerAppearInVision;
        visionZone.PlayerDissapear += OnPlayerDissapearInVision;
        damageZone.PlayerInDamageZone += OnPlayerInDamageZone;
        damageZone.PlayerOutOfDamageZone += OnPlayerOutOfDamageZone;

        // Until this wait ends, playerTransform is null and Update does nothing.
        yield return new WaitForSeconds(1f);
        playerTransform = FindObjectOfType<Player>().transform;
    }

    private void Update()
    {
        if (agent == null || visionZone == null || playerTransform == null) { return; }
        if (!agent.enabled) { return; }

        // The destination is recomputed every frame while the flag is set; once it clears, the
        // agent keeps its last destination until the spawner sets another.
        if (visionZone.isPlayerInVisionZone)
        {
            SetDestination(playerTransform.position);
        }
    }

    private void OnDestroy()
    {
        // Clearing the clip's events also drops the damage event that Awake added.
        animation["Attack"].clip.events = null;
        visionZone.PlayerAppear -= OnPlayerAppearInVision;
        visionZone.PlayerDissapear -= OnPlayerDissapearInVision;
        damageZone.PlayerInDamageZone -= OnPlayerInDamageZone;
        damageZone.PlayerOutOfDamageZone -= OnPlayerOutOfDamageZone;

        EventManager.PlayerDeath -= OnPlayerDeath;
        EventManager.PlayerEnteredFinalRoomCorridor-= Destroy;
    }

    public void Enable()
    {
        if (visionZone == null) { return; }
        // Set directly so Update starts chasing at once, before the player enters the vision
        // trigger.
        visionZone.isPlayerInVisionZone = true;
        SetActiveNavmeshAgent(true);
        SetAnimation(AnimationType.WALK);
    }

    public void SetDestination(Vector3 destinationPoint)
    {
        agent.SetDestination(destinationPoint);
    }

    public void WarpAgent(Vector3 warpPoint)
    {
        // Warp moves the agent without pathing; the spawner uses it to place the monster at a
        // spawn point before enabling it.
        agent.Warp(warpPoint);
    }

    public void Disable()
    {
        SetActiveNavmeshAgent(false);
        SetAnimation(AnimationType.STAND_NO_MOVE);
        StopCoroutine("StepsSoundCoroutine");
    }

    private void Initialize()
    {
        animation = GetComponent<Animation>();
        agent = GetComponent<NavMeshAgent>();
        visionZone = GetComponentInChildren<MonsterVisionZone>();
        damageZone = GetComponentInChildren<PlayerDamageZone>();
        audioSource = GetComponent<AudioSource>();
    }

    private void AddEventToAnimation(AnimationType animationState, string functionName, float time)
    {
        var attackEvent = new AnimationEvent();
        attackEvent.functionName = functionName;
        attackEvent.time = time;
        string animationClipName = ConvertAnimationStateToString(animationState);
        animation[animationClipName].clip.AddEvent(attackEvent);
    }

    private void SetAnimation(AnimationType animationType)
    {
        // If no Animation component was found, nothing is cross-faded.
        if (animation == null) { return; }

        string animationState = ConvertAnimationStateToString(animationType);
        animation.CrossFade(animationState);
    }

    private void GiveDamageToPlayer()
    {
        EventManager.RaiseMonsterDamage();
    }


    private void OnPlayerAppearInVision()
    {
        visionZone.isPlayerInVisionZone = true;
        PlayerInOfSight.ActionSafeCall();
    }

    private void OnPlayerDissapearInVision()
    {
        // Keeps one departure from raising PlayerOutOfSight twice.
        if (!visionZone.isPlayerInVisionZone) { return; }
        visionZone.isPlayerInVisionZone = false;
        PlayerOutOfSight.ActionSafeCall();
    }

    private void SetActiveNavmeshAgent(bool enable)
    {
        if (agent == null) { return; }
        agent.enabled = enable;
    }

    private void OnPlayerInDamageZone()
    {
        // Attacking stops the agent, so the monster stays at the player while the clip's damage
        // event fires.
        SetAnimation(AnimationType.ATTACK);
        SetActiveNavmeshAgent(false);
        // Stopped by name, so it has to have been started by name as well, which
        // StartStepsSoundCoroutine does.
        StopCoroutine("StepsSoundCoroutine");
    }

    private void OnPlayerOutOfDamageZone()
    {
        SetAnimation(AnimationType.WALK);
        SetActiveNavmeshAgent(true);
        StartStepsSoundCoroutine();
    }

    public void StartStepsSoundCoroutine()
    {
        StartCoroutine("StepsSoundCoroutine");
    }

    private string ConvertAnimationStateToString(AnimationType animationType)
    {
        switch (animationType)
        {
            case AnimationType.STAND_NO_MOVE: return "Stand_NO_MOVE";
            case AnimationType.IDLE: return "Idle";
            case AnimationType.WALK: return "Walk";
            case AnimationType.ATTACK: return "Attack";
        }

        // All four enum values are mapped, so null comes back only for a value outside them.
        return null;
    }

    public enum AnimationType
	{
        STAND_NO_MOVE,
        IDLE,
        WALK,
        ATTACK
	}
}
