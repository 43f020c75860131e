/*
 * The first time the player enters, closes the corridor door and turns off interaction with it.
 * The trigger destroys itself when any collider enters, whether or not it is the player.
 */
using UnityEngine;

public class FinalRoomCorridorTrigger : MonoBehaviour {

    public BaseDoor doorToCorridor;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            doorToCorridor.Close();
            doorToCorridor.isInteractable = false;
        }
        Destroy(gameObject);
    }
}
