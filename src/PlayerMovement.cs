/*
 * Moves and turns the player from the first MovementInput component that reports support. Movement
 * is applied in FixedUpdate and the camera's pitch is clamped in LateUpdate. The component
 * disables itself on player death or when EventManager asks for input to be disabled, and the
 * enable event turns it back on; while disabled it gets no FixedUpdate or LateUpdate calls.
 */
using System.Linq;
using UnityEngine;

public class PlayerMovement : MonoBehaviour 
{
	public Transform cameraTransform;
	private Transform Transform;

	[Range(0f, 20f)]
	public float MovementSpeed;
	[Range(0f, 40f)]
	public float HorizontalRotationSpeed;
	[Range(0f, 40f)]
	public float CameraVerticalRotationSpeed;
	private float xCameraRotationLimit = 0.35f;
	private MovementInput input;
	
	[HideInInspector]
	public bool IsMoving;
	[HideInInspector]
	public float InputMovementValue;

	private Player player;

	private Rigidbody body;

	private void Awake()
	{
		// First throws if no attached MovementInput is supported.
		input = GetComponents<MovementInput>().First(inp => inp.IsSupported);

		Transform = GetComponent<Transform>();
		player    = GetComponent<Player>();
		body = GetComponent<Rigidbody>();
	}

	private void Start()
	{
		player.Die += DisableMovement;
		
		EventManager.DisablePlayerInput += DisableMovement;
		EventManager.EnablePlayerInput += EnableMovement;
	}

	private void DisableMovement()
	{
		IsMoving = false;
		enabled = false;
	}

	private void EnableMovement()
	{
		enabled = true;
	}

	private void OnDestroy()
	{
		player.Die -= DisableMovement;

		EventManager.DisablePlayerInput  -= DisableMovement;
		EventManager.EnablePlayerInput	 -= EnableMovement;
	}

	private void FixedUpdate()
	{	
		input.GetInput();

		// The absolute axis values are summed and clamped to 0 to 1: x of 0.6 and z of 0.7 give
		// 1.3, which is stored as 1.
		InputMovementValue = Mathf.Clamp(Mathf.Abs(input.MovementDirection.x) + Mathf.Abs(input.MovementDirection.z), 0f, 1f);

		IsMoving = Mathf.Abs(input.MovementDirection.x) + Mathf.Abs(input.MovementDirection.z) > 0.1f;

		// Rotation input under 0.5 in size is ignored as a dead zone; inside FixedUpdate,
		// Time.deltaTime returns the fixed step.
		if(Mathf.Abs(input.HorizontalRotation) > 0.5f)
		{
			Transform.Rotate(Vector3.up, input.HorizontalRotation * HorizontalRotationSpeed * Time.deltaTime);
		}

		if(Mathf.Abs(input.CameraVerticalRotation) > 0.5f)
		{
			cameraTransform.Rotate(Vector3.right, input.CameraVerticalRotation * CameraVerticalRotationSpeed * Time.deltaTime, Space.Self);
		}

		if(!IsMoving)
		{
			return;
		}

		// The rigidbody position is moved directly along the player's forward and right axes, with
		// no forces applied.
		body.position += Transform.forward * input.MovementDirection.z * MovementSpeed * Time.deltaTime;
		body.position += Transform.right * input.MovementDirection.x * MovementSpeed * Time.deltaTime;
	}

	private void LateUpdate()
	{
		Quaternion cameraHorizontalRotation = cameraTransform.localRotation;
		
		// Clamps the x component of the camera's local rotation quaternion to plus or minus 0.35;
		// for a pure pitch that component is sin(angle/2), so the limit is about 41 degrees up or
		// down.
		if(cameraHorizontalRotation.x > xCameraRotationLimit)
		{
			cameraHorizontalRotation.x = xCameraRotationLimit;
		}
		else if(cameraHorizontalRotation.x < -xCameraRotationLimit)
		{
			cameraHorizontalRotation.x = -xCameraRotationLimit;
		}

		cameraTransform.localRotation = cameraHorizontalRotation;
	}
}
