/*
 * Activate shows FloorToEnable, hides FloorToDisable, then reports FloorToEnable as entered
 * through the controller singleton.
 */
using UnityEngine;

public class FloorRenderersTrigger : MonoBehaviour
{
	public int FloorToEnable;
	public int FloorToDisable;

	public void Activate()
	{
		FloorRenderersController.Instance.EnableFloor(FloorToEnable);
		FloorRenderersController.Instance.DisableFloor(FloorToDisable);
		FloorRenderersController.Instance.RaiseEnterOnFloor(FloorToEnable);
	}
}
