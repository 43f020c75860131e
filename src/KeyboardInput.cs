/*
 * Keyboard movement source for Windows editor and player builds. GetInput fills the inherited
 * fields: movement from the Vertical and Horizontal axes, turning from E and Q, and camera pitch
 * from R and T.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardInput : MovementInput
{
	private void Awake()
	{
		Transform = transform;
	}

	public override bool IsSupported
	{
		get
		{
			return Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.WindowsPlayer;
		}
	}

	public override void GetInput()
	{
		MovementCalculating();
		RotationCalculating();
	}

	private void MovementCalculating()
	{
		Vector3 input = Vector3.zero;
		input.z = Input.GetAxis("Vertical");
		input.x = Input.GetAxis("Horizontal");
		MovementDirection = input;
	}

	/// <summary>
	/// When E and Q are both held, Q's -2 wins because it is written last; the reset to zero
	/// applies only when neither key is down. R and T behave the same way, with T's -1 winning.
	/// </summary>
	private void RotationCalculating()
	{
		if (Input.GetKey(KeyCode.E))
		{
			HorizontalRotation = 2f;
		}

		if(Input.GetKey(KeyCode.Q))
		{
			HorizontalRotation = -2f;
		}
		
		if(!Input.GetKey(KeyCode.E) && !Input.GetKey(KeyCode.Q))
		{
			HorizontalRotation = 0f;
		}
		
		if(Input.GetKey(KeyCode.R))
		{
			CameraVerticalRotation = 1f;
		}

		if(Input.GetKey(KeyCode.T))
		{
			CameraVerticalRotation = -1f;
		}

		if (!Input.GetKey(KeyCode.R) && !Input.GetKey(KeyCode.T))
		{
			CameraVerticalRotation = 0f;
		}
		
	}
}
