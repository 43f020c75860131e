/*
 * Reports a Player-layer collider entering or leaving this trigger as two events, which Monster
 * uses to switch between attacking and walking.
 */
using System;
using UnityEngine;

public class PlayerDamageZone : MonoBehaviour
{
    public event Action PlayerInDamageZone;
    public event Action PlayerOutOfDamageZone;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            PlayerInDamageZone.ActionSafeCall();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            PlayerOutOfDamageZone.ActionSafeCall();
        }
    }
}
