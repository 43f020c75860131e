/*
 * Raises the player-used-monster-trigger event with its own transform, the first time the player
 * enters while canInteract is set and the standard monster flag on MonsterSpawner is off.
 */
using UnityEngine;

/// <summary>
/// Invokes EVENT_PLAYER_USED_MONSTER_TRIGGER once.
/// </summary>
public class MonsterCallTrigger : MonoBehaviour
{
    #region Public properties
    public bool canInteract;
    #endregion

    #region Variables
    private bool isTriggerUsed;
    #endregion

    #region UnityMethods
    private void Awake()
    {
        canInteract = true;
    }
    private void Start()
    {
        isTriggerUsed = false;
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (!canInteract)
        {
            return;
        }
        if (other.gameObject.layer != LayerMask.NameToLayer("Player"))
        {
            return;
        }
        // isTriggerUsed is only set after a successful raise, so entries blocked by the spawner
        // flag leave the trigger usable for a later entry.
        if (MonsterSpawner.isStandartMonsterEnabled || isTriggerUsed)
        {
            return;
        }
        EventManager.RaisePlayerUsedMonsterTrigger(transform);
        isTriggerUsed = true;
    }
    #endregion

    #region PublicMethods
    #endregion

    #region PrivateMethods
    #endregion
}
