/*
 * On the player's first entry, invokes a list of UnityEvents one after another and waits
 * TimeBetweenActions seconds after each, so the whole run lasts the list count times that delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// First animation started -> second animation started -> ... Animations should be clear after end. 
/// </summary>
public class SequentActionTrigger : AbstractActionTrigger
{    
    #region Public properties
    public List<UnityEvent> ActionsList;
    [Range(0.1f, 3f)] public float TimeBetweenActions;
    #endregion

    #region Variables
    #endregion

    #region UnityMethods
    #endregion

    #region PublicMethods
    #endregion

    #region PrivateMethods
    protected override void InvokeAction(Collider other)
    {
        StartCoroutine(ActionsCoroutine());
    }

    private IEnumerator ActionsCoroutine()
    {
        for (int i = 0; i < ActionsList.Count; i++)
        {
            ActionsList[i].Invoke();
            // The wait also follows the last event. For example, 3 events with a 0.5-second delay
            // fire at 0, 0.5 and 1.0 seconds.
            yield return new WaitForSeconds(TimeBetweenActions);
        }
    } 
    #endregion
}
