using System;
using UnityEngine;

public class LinearMonsterTrigger : MonoBehaviour
{
    [Tooltip("Triggers for same monster place appearence, Will be deleted when activate one.")]
    public LinearMonsterTrigger[] RelativeTriggers;
	
    public LinearMonster LinearMonster;
    public Vector3 StartPoint;
    public Vector3 TargetPoint;

    public static event Action LinearMonsterTriggerActivated;
    /// <summary>
    /// Fires the static event, starts the monster, then destroys the sibling triggers and itself so
    /// the appearance happens only once.
    /// </summary>
    public void Activate()
    {
        LinearMonsterTriggerActivated?.Invoke();
        LinearMonster.Activate(StartPoint, TargetPoint);
        // Throws if RelativeTriggers is left null.
        foreach (var trigger in RelativeTriggers)
            Destroy(trigger.gameObject);
        Destroy(gameObject);
    }
}
