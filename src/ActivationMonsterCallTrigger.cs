/*
 * Keeps a group of MonsterCallTrigger objects switched off until the player first enters this
 * trigger, then switches them all on. Awake gathers them from under triggersContainer, Start turns
 * their canInteract off, and the inherited one-time entry check calls InvokeAction to turn it back
 * on.
 */
using System;
using UnityEngine;

/// <summary>
/// Activates Monster Call Triggers
/// </summary>
public class ActivationMonsterCallTrigger : AbstractActionTrigger
{
    #region Public properties
    public GameObject triggersContainer;
    #endregion

    #region Variables
    private MonsterCallTrigger[] triggers;
    #endregion

    #region UnityMethods
    private void Awake()
    {
        Initialize();
    }

    private void Start()
    {
        // This is done in Start rather than Awake because each MonsterCallTrigger sets canInteract
        // to true in its own Awake. Start runs after the Awake calls of objects loaded with the
        // scene, so the false value holds.
        SetIsTriggerInteractable(false);
    }
    #endregion

    #region PublicMethods
    #endregion

    #region PrivateMethods
    protected override void InvokeAction(Collider other)
    {
        if (triggersContainer == null)
        {
            Debug.Log("Null here");
            return;
        }
        SetIsTriggerInteractable(true);
    }

    private void Initialize()
    {
        if (triggersContainer ==null)
        {
            Debug.LogError("Null here");
            return;
        }
        // Without an includeInactive argument, triggers on inactive objects are not collected, so
        // this class never switches them.
        triggers = triggersContainer.GetComponentsInChildren<MonsterCallTrigger>();
    }

    private void SetIsTriggerInteractable(bool canInteract)
    {
        if (triggers == null || triggers.Length < 1)
        {
            Debug.LogError("Array is null");
            return;
        }
        for (int i = 0; i < triggers.Length; i++)
        {
            triggers[i].canInteract = canInteract;
        }
    }
    #endregion
}
