/*
 * Hides and shows mesh renderers floor by floor. Awake keeps the first instance, builds a map from
 * floor index 0 to 3 to the renderers under that floor's configured parents, and disables every
 * trigger. A StartFloorDetected event then hides all other floors and arms the triggers that would
 * hide the start floor. When a FloorRenderersTrigger activates, it swaps floors and raises
 * EnterOnFloor, and UpdateTriggers re-arms or disarms triggers for the floor just entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloorRenderersController : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run; any later instance destroys its own GameObject.
	/// </summary>
	private static FloorRenderersController instance = null;

	public FloorRenderers[] FloorRenderersData;
	private Dictionary<int, MeshRenderer[]> renderersByFloor;

	public FloorRenderersTrigger[] FloorTriggers;

	public event Action<int> EnterOnFloor;

	public void RaiseEnterOnFloor(int floor)
	{
		if (EnterOnFloor != null)
		{
			EnterOnFloor(floor);
		}
	}

	public static FloorRenderersController Instance
	{
		get { return instance; }
	}

	private void OnValidate()
	{
		// OnValidate runs in the editor, so the trigger list is filled from the open scene rather
		// than at runtime.
		FloorTriggers = FindObjectsOfType<FloorRenderersTrigger>();
	}

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		instance = this;

		foreach (var trigger in FloorTriggers)
		{
			trigger.enabled = false;
		}

		// With any other count nothing below runs: the map stays null and neither handler is
		// subscribed.
		if (FloorRenderersData.Length != 4)
		{
			Debug.Log("Something is wrong with floor renderers data: LENGTH NOT EQUAL TO 4");
			return;
		}

		renderersByFloor = new Dictionary<int, MeshRenderer[]>();

		// Byte keys widen to the dictionary's int keys 0 to 3.
		for (byte i = 0; i <= 3; i++)
		{
			var floorRendererList = new List<MeshRenderer>();

			foreach (var parent in FloorRenderersData[i].RenderersParents)
			{
				var renderers = parent.GetComponentsInChildren<MeshRenderer>();

				foreach (var renderer in renderers)
				{
					floorRendererList.Add(renderer);
				}
			}

			renderersByFloor.Add(i, floorRendererList.ToArray());
		}

		EventManager.StartFloorDetected += StartFloorEnabling;
		EnterOnFloor += UpdateTriggers;
	}

	/// <summary>
	/// A trigger that would hide the floor just entered is armed, and one that would show it is
	/// disarmed because that floor is already visible. Example: entering floor 2 arms triggers with
	/// FloorToDisable 2. If both fields equal 2, the second check wins and the trigger ends
	/// disabled.
	/// </summary>
	private void UpdateTriggers(int floorWhereEntered)
	{
		foreach (var trigger in FloorTriggers)
		{
			if (trigger.FloorToDisable == floorWhereEntered)
			{
				trigger.enabled = true;
			}

			if (trigger.FloorToEnable == floorWhereEntered)
			{
				trigger.enabled = false;
			}
		}
	}

	/// <summary>
	/// Example: floor 1 hides floors 0, 2 and 3, then arms the triggers whose FloorToDisable is 1.
	/// </summary>
	private void StartFloorEnabling(int floor)
	{
		for (int i = 0; i <= 3; i++)
		{
			if (i == floor)
			{
				continue;
			}

			DisableFloor(i);
		}

		foreach (var trigger in FloorTriggers)
		{
			if (trigger.FloorToDisable == floor)
			{
				trigger.enabled = true;
			}
		}
	}

	private void OnDestroy()
	{
		EventManager.StartFloorDetected -= StartFloorEnabling;
		EnterOnFloor -= UpdateTriggers;
		renderersByFloor = null;
	}

	/// <summary>
	/// The index must be a key from 0 to 3; any other value makes the dictionary lookup throw
	/// KeyNotFoundException.
	/// </summary>
	public void DisableFloor(int index)
	{
		foreach (var renderer in renderersByFloor[index])
		{
			renderer.enabled = false;
		}
	}

	public void EnableFloor(int index)
	{
		foreach (var renderer in renderersByFloor[index])
		{
			renderer.enabled = true;
		}
	}

	[Serializable]
	public class FloorRenderers
	{
		public Transform[] RenderersParents;
	}
}
