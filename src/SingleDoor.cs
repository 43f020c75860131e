/*
 * Swings a door around DoorPivot between closed, at zero local rotation, and open, at 90 degrees
 * about Y with the sign taken from Direction. DoorMovement runs the swing as a coroutine, then
 * sets the final State and fires Opened or Closed. State guards requests: Open starts only from
 * Closed, Close and FastClose only from Opened, and Moving blocks both until the coroutine ends.
 * InteractWith toggles, but will not close while MonsterSpawner reports a monster. FastClose slams
 * shut in a quarter second, locks the door and raises the screamer event.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SingleDoor : BaseDoor
{
    public UnityEvent Opened;
    public UnityEvent Closed;

    private AudioClip openingSound;
    private AudioClip closingSound;
    private AudioClip fastClosingSound;

    public Transform DoorPivot;

    [HideInInspector]
    public STATE State = STATE.Closed;

    public INITIAL_STATE InitialState = INITIAL_STATE.Closed;

    private AudioSource audioSource;

    public enum INITIAL_STATE
    {
        Closed,
        Opened,
        Random
    }

    public enum STATE
    {
        Closed,
        Moving,
        Opened
    }

    /// <summary>
    /// These two objects are reused: every Open, Close and FastClose overwrites timeToRotate before
    /// starting, so FastClose's 0.25 never carries over into a later Close.
    /// </summary>
    private DoorTransitionInfo closingTransitionInfo;
    private DoorTransitionInfo openingTransitionInfo;

    /// <summary>
    /// The values act as multipliers on -90: LEFT opens to -90 degrees on Y and RIGHT to +90.
    /// </summary>
    public enum DIRECTION
    {
        LEFT = 1,
        RIGHT = -1
    }

    public DIRECTION Direction;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        if (audioSource != null)
        {
            audioSource.minDistance = 1.5f;
            audioSource.volume = 0.1f;
        }

        openingSound = Resources.Load<AudioClip>("Audio/Sounds/Door_sounds/sound_door_opening");
        closingSound = Resources.Load<AudioClip>("Audio/Sounds/Door_sounds/sound_door_closing");
        fastClosingSound = Resources.Load<AudioClip>("Audio/Sounds/Door_sounds/sound_door_fastClose");

        closingTransitionInfo = new DoorTransitionInfo()
        {
            endRotation = Quaternion.Euler(Vector3.zero),
            finishState = STATE.Closed,
        };

        // Direction is read only here, so changing it after Awake does not change the open angle.
        openingTransitionInfo = new DoorTransitionInfo()
        {
            endRotation = Quaternion.Euler(new Vector3(0f, -90 * (int)Direction, 0f)),
            finishState = STATE.Opened
        };

        switch (InitialState)
        {
            case INITIAL_STATE.Opened:
                DoorPivot.localRotation = openingTransitionInfo.endRotation;
                State = STATE.Opened;
                break;
            case INITIAL_STATE.Closed:
                DoorPivot.localRotation = closingTransitionInfo.endRotation;
                State = STATE.Closed;
                break;
            case INITIAL_STATE.Random:
                RandomInitialState();
                break;
            default:
                break;
        }
    }

    public override void Open()
    {
        // The lock is checked before State, so a locked door reports its messages even when it is
        // open or moving.
        if (IsLocked)
        {
            EventManager.RaiseFailedToOpenLockedDoor(LockedMessagesIDs);
            return;
        }

        if (State != STATE.Closed)
        {
            return;
        }

        audioSource.clip = openingSound;
        // A random pitch from 0.9 to 1.1 makes repeated openings sound slightly different.
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        audioSource.Play();

        State = STATE.Moving;
        openingTransitionInfo.timeToRotate = 1f;

        StartCoroutine("DoorMovement", openingTransitionInfo);
    }

    public override void Close()
    {
        if (State != STATE.Opened)
        {
            return;
        }

        audioSource.clip = closingSound;
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        audioSource.Play();

        State = STATE.Moving;
        closingTransitionInfo.timeToRotate = 1f;

        StartCoroutine("DoorMovement", closingTransitionInfo);
    }

    public override void InteractWith()
    {
        if (State == STATE.Closed)
        {
            Open();
            return;
        }

        if (State == STATE.Opened)
        {
            if (MonsterSpawner.IsMonsterEnabled())
            {
                return;
            }

            Close();
            return;
        }
    }

    public void FastClose()
    {
        if (State != STATE.Opened)
        {
            return;
        }

        // These louder, farther-reaching settings persist, because Open and Close do not reset
        // minDistance or volume.
        audioSource.minDistance = 3f;
        audioSource.volume = 0.75f;

        audioSource.clip = fastClosingSound;
        audioSource.Play();

        audioSource.pitch = Random.Range(0.9f, 1.1f);
        State = STATE.Moving;
        closingTransitionInfo.timeToRotate = 0.25f;

        // Locked at once, so any later Open raises FailedToOpenLockedDoor instead; nothing in this
        // class clears the lock.
        IsLocked = true;

        StartCoroutine("DoorMovement", closingTransitionInfo);
        EventManager.RaiseScreamerOneShotRequest();
    }

    /// <summary>
    /// Interpolates from whatever rotation the pivot has when the swing starts. Example: with
    /// timeToRotate 1 at 60 fps, t runs 0, 0.017, 0.033 and so on up to just below 1 before the
    /// final snap. A timeToRotate of 0 skips the loop and snaps at once.
    /// </summary>
    protected IEnumerator DoorMovement(DoorTransitionInfo transitionInfo)
    {
        float currentTime = 0f;
        float t = 0f;
        Quaternion startRotation = DoorPivot.localRotation;

        while (currentTime < transitionInfo.timeToRotate)
        {
            t = currentTime / transitionInfo.timeToRotate;

            DoorPivot.localRotation = Quaternion.Lerp(startRotation, transitionInfo.endRotation, t);

            currentTime += Time.deltaTime;

            yield return null;
        }

        // The loop stops just short of the target because t stays below 1, so the end rotation is
        // set here.
        DoorPivot.localRotation = transitionInfo.endRotation;
        State = transitionInfo.finishState;

        // The finish state chooses the event: closing transitions fire Closed, and opening
        // transitions fire Opened.
        if (State == STATE.Closed)
        {
            Closed.Invoke();
        }
        else
        {
            Opened.Invoke();
        }
    }

    private void RandomInitialState()
    {
        // The integer overload excludes the upper bound, so rnd is 0 or 1, each about half the
        // time, and the default case is never reached.
        int rnd = Random.Range(0, 2);

        switch (rnd)
        {
            case 0:
                DoorPivot.localRotation = openingTransitionInfo.endRotation;
                State = STATE.Opened;
                break;
            case 1:
                DoorPivot.localRotation = closingTransitionInfo.endRotation;
                State = STATE.Closed;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Because this is a reference type, the coroutine reads the same object that Open, Close or
    /// FastClose just configured.
    /// </summary>
    public class DoorTransitionInfo
    {
        public Quaternion endRotation;
        public float timeToRotate;
        public STATE finishState;
    }
}
