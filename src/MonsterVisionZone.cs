/*
 * Raises appear and disappear events when a Player-layer collider enters or leaves this trigger.
 * The isPlayerInVisionZone flag is not set here, because Monster sets and clears it.
 */
using System;
using UnityEngine;


public class MonsterVisionZone : MonoBehaviour
{
    public event Action PlayerAppear;
    public event Action PlayerDissapear;

    public bool isPlayerInVisionZone;

    private void Awake()
    {
        isPlayerInVisionZone = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            PlayerAppear.ActionSafeCall();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            PlayerDissapear.ActionSafeCall();
        }
    }
}
