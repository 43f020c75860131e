/*
 * Shows the axe, removes the paired trigger object and, half a second later, raises the screamer
 * one-shot event. This happens once, when the player enters while facing a set direction.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Invokes EVENT_SCREAMER_ONE_SHOT_REQUEST
/// </summary>
public class AxeTrigger : AbstractActionTrigger
{
    #region Public properties
    public GameObject Axe;
    #endregion

    #region Variables
    private Player player;
    public GameObject otherAxeTrigger;
    #endregion

    #region UnityMethods
    /// <summary>
    /// IsWorks reads player, which is only found after this two-second wait; until then it fails.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(2f);
        player = FindObjectOfType<Player>();
    }    
    #endregion

    #region PublicMethods
    #endregion

    #region PrivateMethods
    protected override void InvokeAction(Collider other)
    {
        Axe.SetActive(true);
        // Removing the paired trigger object means its collider can no longer react to the player.
        Destroy(otherAxeTrigger);
        StartCoroutine(WaitBeforeCreepySound());
    }

    private IEnumerator WaitBeforeCreepySound()
    {
        yield return new WaitForSeconds(0.5f);
        EventManager.RaiseScreamerOneShotRequest();
    }

    protected override bool IsWorks()
    {
        // The yaw must lie strictly between 230 and 310 degrees. eulerAngles reports values from 0
        // to 360, so a yaw of 270 passes, while 230 or 310 exactly fail.
        return player != null && player.Transform.eulerAngles.y > 230 && player.Transform.eulerAngles.y < 310;
    }
    #endregion
}
