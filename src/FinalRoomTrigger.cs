/*
 * When the player enters, raises the entered-final-room event at once. After 0.3 seconds it
 * fast-closes the final door, turns off interaction with it, and removes the trigger.
 */
using System.Collections;
using UnityEngine;

public class FinalRoomTrigger : MonoBehaviour
{
    public SingleDoor FinalDoor;

    void OnTriggerEnter(Collider other)
    {
        //Check layer
        if (other.gameObject.layer != LayerMask.NameToLayer("Player"))
        {
            return;
        }

        // The trigger lasts until the coroutine ends, so re-entering within 0.3 seconds starts a
        // second closing coroutine and raises the event again.
        StartCoroutine(WaitBeforeCloseDoor());
        EventManager.RaisePlayerEnteredFinalRoom();
    }

    IEnumerator WaitBeforeCloseDoor()
    {
        yield return new WaitForSeconds(0.3f);
        FinalDoor.FastClose();
        FinalDoor.isInteractable = false;
        Destroy(gameObject);
    }
}
