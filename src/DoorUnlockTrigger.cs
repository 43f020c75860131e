/*
 * Unlocks the listed doors when an object on the Player layer enters, raises OnUnlock, then
 * removes itself half a second later.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoorUnlockTrigger : MonoBehaviour
{
    public BaseDoor[] doorsToUnlock;

	public UnityEvent OnUnlock;

	private void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.layer != LayerMask.NameToLayer("Player")) { return; }
        foreach(var door in doorsToUnlock)
		{
            door.IsLocked = false;
        }
        OnUnlock?.Invoke();
        Destroy(gameObject, 0.5f);
	}
}
