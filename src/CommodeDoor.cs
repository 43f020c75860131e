/*
 * Slides a door transform between its starting local position and a set open position, playing a
 * sound and ignoring interaction while it moves. InteractWith picks the direction from the
 * three-state machine. Each coroutine eases the door until it is within 0.05 units, then sets the
 * resting state, and only a finished open raises Opened.
 */
using System;
using System.Collections;
using UnityEngine;

public class CommodeDoor : MonoBehaviour
{
    /// <summary>
    /// With WorksOnce set, the first accepted interaction marks used, after which Disabled reports
    /// true; InteractWith itself does not check it.
    /// </summary>
    public bool WorksOnce;
    private bool used;

    private Vector3 defaultLocalPositionOfDoor;
    public Vector3 openedLocalPositionOfDoor;
    private Transform door;
    private STATE state;
    private AudioClip openSound;
    private AudioClip closeSound;
    private AudioSource audioSource;

    public event Action Opened;

    private enum STATE
    {
        OPENED,
        MOVING,
        CLOSED,
    }

    private void Awake()
    {
        state = STATE.CLOSED;
        door = transform;
        // Captured in Awake, before any movement, so closing returns the door to the position set
        // in the scene.
        defaultLocalPositionOfDoor = door.localPosition;

        openSound = Resources.Load<AudioClip>("Audio/Sounds/commode-door-open");
        closeSound = Resources.Load<AudioClip>("Audio/Sounds/commode-door-close");
    }

	private void Start()
	{
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 1.0f; // max
        audioSource.minDistance = 2.0f; // min
        audioSource.volume = 0.5f;
    }

    public bool Disabled()
	{
        return WorksOnce && used;
    }

    public void InteractWith()
    {
        // Clicks during movement are ignored, so two coroutines never drive the door at once.
        if (state == STATE.MOVING) { return; }
        used = true;
        if(state == STATE.CLOSED)
		{
            audioSource.clip = openSound;
            audioSource.Play();
            StartCoroutine(OpenCoroutine());
        }
        else if (state == STATE.OPENED)
        {
            audioSource.clip = closeSound;
            audioSource.Play();
            StartCoroutine(CloseCoroutine());
        }
    }

    private IEnumerator OpenCoroutine()
    {
        state = STATE.MOVING;
        while(true)
		{
            // Each frame covers the fraction 5 × deltaTime of the remaining distance; at 60 fps
            // that is about 8%, so a 1-unit gap shrinks to about 0.92. The door never lands
            // exactly and stops once it is under 0.05.
            door.localPosition = Vector3.Lerp(door.localPosition, openedLocalPositionOfDoor, 5.0f * Time.deltaTime);
            yield return null;

            if ((door.localPosition - openedLocalPositionOfDoor).magnitude < 0.05f)
            {
                state = STATE.OPENED;
                Opened?.Invoke();
                break;
            }
        }
    }

    private IEnumerator CloseCoroutine()
    {
        state = STATE.MOVING;
        while (true)
        {
            door.localPosition = Vector3.Lerp(door.localPosition, defaultLocalPositionOfDoor, 5.0f * Time.deltaTime);
            yield return null;
            if ((door.localPosition - defaultLocalPositionOfDoor).magnitude < 0.05f)
            {
                state = STATE.CLOSED;
                break;
            }
        }
    }
}
