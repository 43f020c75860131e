/*
 * Plays the ending sequence once the player has seen the note. After two seconds the door unlocks,
 * opens and is made non-interactable, the monster's animation starts, its renderer is enabled, and
 * the camera turns toward a target over half a second. A sound plays 0.7 seconds after the turn
 * begins. Once the camera faces the target, the final-monster event is raised and a black screen
 * appears a second later.
 */
using System.Collections;
using UnityEngine;

public class FinalCutScene : MonoBehaviour
{
    public SingleDoor Door;
    public Renderer Monster;
    public Transform ObjectToLookAtFinal;

    AudioClip finalSound;

    void Awake()
    {
        finalSound = Resources.Load<AudioClip>("Audio/Sounds/final_sound");

        EventManager.PlayerHadSeenNote += Activate;
    }

    void OnDestroy()
    {
        EventManager.PlayerHadSeenNote -= Activate;
    }

    /// <summary>
    /// Activate the final cut-scene 
    /// (open the door, activate monster and rotate camera towards it)
    /// </summary>
    void Activate()
    {
        StartCoroutine(FinalCutSceneCoroutine());
    }

    IEnumerator FinalCutSceneCoroutine()
    {
        yield return new WaitForSeconds(2f);

        Door.IsLocked = false;
        Door.Open();
        Door.isInteractable = false;
        Monster.GetComponentInParent<Animation>().Play();
        Monster.enabled = true;

        StartCoroutine(LookAtMonster());
        yield return new WaitForSeconds(0.7f);
        PlayerAudioSystem.Instance.PlayOneShot(finalSound, 0.75f, 1f);
    }

    IEnumerator LookAtMonster()
    {
        Player player = FindObjectOfType<Player>();
        Transform cam = FindObjectOfType<Camera>().transform;
        Quaternion startRotation = cam.rotation;
        // The target rotation is computed once from the starting positions and is not updated if
        // either object moves during the turn.
        Quaternion lookat = Quaternion.LookRotation(ObjectToLookAtFinal.position - cam.position);
        float duration = 0.5f;
        float currentTime = 0.0f;

        while (true)
        {
            // t runs from 0 to 1 over 0.5 seconds. Quaternion.Lerp clamps t, so after 0.5 seconds
            // the camera holds exactly at lookat.
            cam.rotation = Quaternion.Lerp(startRotation, lookat, currentTime / duration);
            currentTime += Time.deltaTime;
            yield return null;

            // This check runs after the yield, so the camera has been rotated at least once.
            // Because t clamps at 1, the angle does reach zero and the loop ends.
            if (Quaternion.Angle(cam.rotation, lookat) < 0.1f)
            {
                EventManager.RaisePlayerHadSeenFinalMonster();

                yield return new WaitForSeconds(1.0f);
                player.UICanvas.BlackImage.SetActive(true);

                yield break;
            }
        }
    }
}
