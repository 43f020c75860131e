/*
 * Bobs the camera up and down while the player moves, and plays a footstep each time the camera
 * reaches its low point. When the player stops, the camera eases back to its resting position.
 * Awake creates two helper transforms under the camera's parent to mark the high and low targets.
 * LateUpdate reads PlayerMovement each frame and alternates the camera between those two targets.
 */
using UnityEngine;

public class CameraShaking : MonoBehaviour
{
    public PlayerMovement Movement;

    /// <summary>
    /// currentTargetLimit is the limit the camera is easing toward, and it always points at either
    /// upLimit or downLimit.
    /// </summary>
    Transform cachedTransform, upLimit, downLimit, currentTargetLimit;
    float shakingSpeed;

    Vector3 idlePosition;
    AudioClip stepAudioClip;

    void Awake()
    {
        cachedTransform = transform;
        idlePosition = cachedTransform.localPosition;

        //Set up-down shift positions for camera
        upLimit = new GameObject("upLimit").transform;
        upLimit.parent = cachedTransform.parent;
        // The limits sit 0.07 above and below the resting local position. They share the camera's
        // parent, so their localPosition is in the same space as the camera's.
        upLimit.localPosition = idlePosition + new Vector3(0f, 0.07f, 0f);
        downLimit = new GameObject("downLimit").transform;
        downLimit.parent = cachedTransform.parent;
        downLimit.localPosition = idlePosition + new Vector3(0f, -0.07f, 0f);
        // Starting toward the down limit means the first footstep plays when the camera first
        // reaches the bottom.
        currentTargetLimit = downLimit;

        stepAudioClip = Resources.Load<AudioClip>("Audio/Sounds/Footstep Sounds/footstep");
    }

    void LateUpdate()
    {
        if (Movement.IsMoving)
        {
            // The rate scales with input. For example, an input of 1 gives 2.5 per second, so at
            // 60 fps each frame closes about 4% of the remaining gap.
            shakingSpeed = Movement.InputMovementValue * 2.5f; //The movement speed interpolation rate

            cachedTransform.localPosition = Vector3.Lerp(cachedTransform.localPosition, currentTargetLimit.localPosition, shakingSpeed * Time.deltaTime);
            // Lerp only approaches its target and never quite lands on it, so the direction flips
            // once the camera is within 0.05. The limits are 0.14 apart, so this cuts each swing
            // short. If input is zero while IsMoving is true, the camera does not move and never
            // flips.
            if ((cachedTransform.localPosition - currentTargetLimit.localPosition).magnitude < 0.05f)
            {
                if (currentTargetLimit == upLimit)
                {
                    currentTargetLimit = downLimit;
                }
                else
                {
                    //Step sound play event
                    PlayerAudioSystem.Instance.PlayOneShot(stepAudioClip, Random.Range(0.12f, 0.14f), Random.Range(0.9f, 1.1f));
                    currentTargetLimit = upLimit;
                }
            }
        }
        else
        {
            // Returns to rest at a fixed rate of 2 per second whatever the input.
            // currentTargetLimit is kept, so walking resumes toward the last chosen limit.
            cachedTransform.localPosition = Vector3.Lerp(cachedTransform.localPosition, idlePosition, 2f * Time.deltaTime);
        }
    }
}
