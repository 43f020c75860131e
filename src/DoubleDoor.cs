/*
 * Drives two single doors as one, reading only the left door's state to choose between opening and
 * closing.
 */
using UnityEngine;

public class DoubleDoor : BaseDoor
{
	public SingleDoor LeftDoorPivot;
	public SingleDoor RightDoorPivot;

	public override void Open()
	{
		if (IsLocked)
		{
			EventManager.RaiseFailedToOpenLockedDoor(LockedMessagesIDs);
			return;
		}
		LeftDoorPivot.Open();
		RightDoorPivot.Open();
	}

	public override void Close()
	{
		LeftDoorPivot.Close();
		RightDoorPivot.Close();
	}

	public override void InteractWith()
	{
		if (LeftDoorPivot.State == SingleDoor.STATE.Opened)
		{
			// An open door cannot be shut while the spawner reports its monster active.
			if (MonsterSpawner.IsMonsterEnabled()) { return; }
			Close();
		}
		else if (LeftDoorPivot.State == SingleDoor.STATE.Closed)
		{
			Open();
		}
	}
}
