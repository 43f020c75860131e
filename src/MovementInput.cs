/*
 * Base for input sources: subclasses report whether their platform is supported and fill the
 * movement and rotation fields each time GetInput runs.
 */
using UnityEngine;

public abstract class MovementInput : MonoBehaviour
{
	protected Transform Transform;

	public Vector3 MovementDirection;
	public float HorizontalRotation;
	public float CameraVerticalRotation;

	public abstract bool IsSupported { get; }

	public abstract void GetInput();
}
