/*
 * Touch movement source for mobile platforms. The VirtualJoystick supplies movement, and drags on
 * the right half of the screen supply turning and camera pitch. On DisablePlayerInput the joystick
 * images stop taking raycasts and fade out; on EnablePlayerInput they fade back to the colors
 * recorded in Awake. GetInput is expected to run every frame: rotation eases toward the drag speed
 * and is zeroed once no touch remains on the right half.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TouchScreenInput : MovementInput
{
	public VirtualJoystick joystick;

	private Image joystickBackground;
	private Image joystickPad;
	private Color backgroundColor;
	private Color padColor;

	private void Awake()
	{
		joystickBackground = joystick.GetComponent<Image>();
		// The pad is expected to be the joystick's first child and to carry an Image.
		joystickPad = joystick.transform.GetChild(0).GetComponent<Image>();
		backgroundColor = joystickBackground.color;
		padColor = joystickPad.color;
		Transform = transform;

		EventManager.DisablePlayerInput += DisableJoystick;
		EventManager.EnablePlayerInput += EnableJoystick;
	}

	private void OnDestroy()
	{
		EventManager.DisablePlayerInput -= DisableJoystick;
		EventManager.EnablePlayerInput -= EnableJoystick;
	}

	private void EnableJoystick()
	{
		StartCoroutine(EnableJoystickCoroutine());
	}

	private void DisableJoystick()
	{
		StartCoroutine(DisableJoystickCoroutine());
	}

	/// <summary>
	/// Fades for half a second. Adding 0.1 to t makes the first frame already move at least 10%
	/// toward transparent, and Color.Lerp clamps t, so values above 1 simply give the target color.
	/// </summary>
	private IEnumerator DisableJoystickCoroutine()
	{
		joystickBackground.raycastTarget = false;
		joystickPad.raycastTarget = false;
		var backClr = joystickBackground.color;
		var padClr = joystickPad.color;
		backClr.a = padClr.a = 0f;

		float currTime = 0f;

		while (currTime < 0.5f)
		{
			currTime += Time.deltaTime;

			float t = currTime / 0.5f;

			joystickBackground.color = Color.Lerp(backgroundColor, backClr, t + 0.1f);
			joystickPad.color = Color.Lerp(padColor, padClr, t + 0.1f);

			yield return null;
		}
	}

	private IEnumerator EnableJoystickCoroutine()
	{
		joystickBackground.raycastTarget = true;
		joystickPad.raycastTarget = true;
		// Fades from the images' current colors, so if the fade-out was cut short, the fade-in
		// starts from that partial alpha.
		var backClr = joystickBackground.color;
		var padClr = joystickPad.color;

		float currTime = 0f;

		while (currTime < 0.5f)
		{
			currTime += Time.deltaTime;

			float t = currTime / 0.5f;

			joystickBackground.color = Color.Lerp(backClr, backgroundColor, t + 0.1f);
			joystickPad.color = Color.Lerp(padClr, padColor, t + 0.1f);

			yield return null;
		}
	}

	public override bool IsSupported
	{
		get { return Application.isMobilePlatform; }
	}

	public override void GetInput()
	{
		MovementCalculating();
		RotationCalculating();
		CheckForResetRotationTouches();
	}

	private void MovementCalculating()
	{
		// Movement is zero whenever the joystick is not held. While it is held, a stick at exact
		// center makes MoveHorizontal and MoveVertical fall back to the input axes.
		if (!joystick.IsOnControl)
		{
			MovementDirection = Vector3.zero;
			return;
		}
			
		Vector3 input = Vector3.zero;
		input.x = joystick.MoveHorizontal();
		input.z = joystick.MoveVertical();

		// Caps the length at 1. Example: (0.8, 0.8) has length 1.13 and becomes about (0.707,
		// 0.707).
		if(input.magnitude > 1f)
		{
			input.Normalize();
		}

		MovementDirection = input;
	}

	private void RotationCalculating()
	{
		// Every right-half touch updates the same two fields in turn, so with several fingers a
		// later touch overwrites or further eases an earlier touch's values.
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.touches[i];

			if (touch.position.x < Screen.width / 2)
			{
				continue;
			}

			if(touch.phase == TouchPhase.Moved)
			{
				float x = touch.deltaPosition.x;
				float y = touch.deltaPosition.y;

				float absX = Mathf.Abs(x);
				float absY = Mathf.Abs(y);

				// Deltas of 5 pixels or less leave the value unchanged. From 5 to 25 the target is
				// the square root, so a delta of 16 targets 4; from 25 upward it is half the
				// delta, so 40 targets 20. A factor of 15 times deltaTime moves about a quarter of
				// the way per frame at 60 fps.
				if(absX > 5f)
				{
					if(absX > 5f && absX < 25f)
					{
						HorizontalRotation = Mathf.Lerp(HorizontalRotation, Mathf.Sqrt(absX) * Mathf.Sign(x), 15f * Time.deltaTime);
					}
					else if(absX >= 25f)
					{
						HorizontalRotation = Mathf.Lerp(HorizontalRotation, x * 0.5f, 15f * Time.deltaTime);
                    }
				}

				if(absY > 5f)
				{
					if(absY > 5f && absY < 25f)
					{
						// The sign is flipped, so an upward drag with positive y gives negative
						// camera rotation.
						CameraVerticalRotation = Mathf.Lerp(CameraVerticalRotation, Mathf.Sqrt(absY) * Mathf.Sign(y) * -1f, 15f * Time.deltaTime);
					}
					else if(absY >= 25f)
					{
						CameraVerticalRotation = Mathf.Lerp(CameraVerticalRotation, -y * 0.5f, 15f * Time.deltaTime);
					}
				}
			}
			else if(touch.phase == TouchPhase.Stationary)
			{				
				// A resting finger eases rotation to zero, while a lifted finger in the Ended
				// branch below zeroes it at once.
				HorizontalRotation = Mathf.Lerp(HorizontalRotation, 0f, 15f * Time.deltaTime);
				CameraVerticalRotation = Mathf.Lerp(CameraVerticalRotation, 0f, 15f * Time.deltaTime);
			}
			else if(touch.phase == TouchPhase.Ended)
			{
				HorizontalRotation = 0f;
				CameraVerticalRotation = 0f;
			}
		}
	}

	/// <summary>
	/// Runs after RotationCalculating: with no touch on the right half, rotation is zeroed. This
	/// also covers touches in phases the loop above does not handle, such as Canceled.
	/// </summary>
	private void CheckForResetRotationTouches()
	{
		bool hasTouch = false;

		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.touches[i];
			if(touch.position.x > Screen.width / 2)
			{
				hasTouch = true;
				break;
			}
		}

		if (!hasTouch)
		{
			HorizontalRotation = 0f;
			CameraVerticalRotation = 0f;
		}
	}
}
