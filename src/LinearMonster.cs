/*
 * Walks a monster in a straight line from a start point to an end point, then snaps it back to
 * where it stood in the scene. Activate turns it along the path, plays whispers at the midpoint
 * and starts the movement and step-sound coroutines. The movement coroutine stops both and raises
 * FinishedMovement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LinearMonster : MonoBehaviour
{
    private AudioSource audioSource;
    private Animation anim;
    public event Action FinishedMovement;

	public Transform Transform;
    private Vector3 defaultPosition;
    private Vector3 startPoint;
    private Vector3 endPoint;
    private AudioClip whispers;
    private void Awake()
	{
        defaultPosition = Transform.position;
        audioSource = GetComponent<AudioSource>();
        anim = GetComponent<Animation>();
        anim.clip = anim.GetClip("Walk");
        whispers = Resources.Load<AudioClip>("Audio/Sounds/dark_whispers");
    }

    public void Activate(Vector3 start, Vector3 end)
	{
        anim.Play();
        startPoint = start;
        endPoint = end;
        Transform.forward = end - start;
        AudioSource.PlayClipAtPoint(whispers, (startPoint + endPoint)/2);
        StartCoroutine(MonsterMovement());
        // Started by name so MonsterMovement can stop it by name.
        StartCoroutine("MonsterStepSound");
    }

    private IEnumerator MonsterMovement()
	{
        Transform.position = startPoint;
        // Speed is one unit per second along a fixed direction, so a 10-unit path stops about 0.5
        // short of the end after roughly 9.5 seconds.
        while ((Transform.position - endPoint).magnitude > 0.5f)
		{
            Transform.position += (endPoint - startPoint).normalized * Time.deltaTime;
            yield return null;
        }
        anim.Stop();
        Transform.position = defaultPosition;
        FinishedMovement?.Invoke();
        StopCoroutine("MonsterStepSound");
    }

    private IEnumerator MonsterStepSound()
    {
        var waiter = new WaitForSeconds(1.0f);

        while (true)
        {
            yield return waiter;
            audioSource.pitch = UnityEngine.Random.Range(0.7f, 0.9f);
            audioSource.volume = UnityEngine.Random.Range(0.5f, 0.6f);
            audioSource.Play();
        }
    }
}
