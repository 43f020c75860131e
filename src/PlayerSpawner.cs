/*
 * Whenever RuntimeDataHandler raises PlayerSpawn, instantiates the "Player" prefab from Resources
 * and places it at the transform passed with the event or, when that is null, at
 * newGameTransformToSpawn. The subscription is made in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    private RuntimeDataHandler runtimeDataHandler;

    private const string PATH_TO_PLAYER_PREFAB = "Player";

    public Transform newGameTransformToSpawn;

    private void Awake()
    {
        // Awake needs a RuntimeDataHandler in the scene, because the next line dereferences it.
        runtimeDataHandler = FindObjectOfType<RuntimeDataHandler>();

        runtimeDataHandler.PlayerSpawn += SpawnPlayer;
    }

    private void OnDestroy()
    {
        runtimeDataHandler.PlayerSpawn -= SpawnPlayer;
    }

    private void SpawnPlayer(Transform transformToSpawn)
    {
        if (transformToSpawn != null)
        {
            var player = Instantiate(Resources.Load<GameObject>(PATH_TO_PLAYER_PREFAB)).transform;
            player.position = transformToSpawn.position;
            player.rotation = transformToSpawn.rotation;
        }
        else
        {
            var player = Instantiate(Resources.Load<GameObject>(PATH_TO_PLAYER_PREFAB)).transform;
            player.position = newGameTransformToSpawn.position;
            player.rotation = newGameTransformToSpawn.rotation;
        }
    }
}
