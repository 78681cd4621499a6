/*
 * Keeps the room's committed floor and a pending edit copy; StartEdit opens an edit from a given
 * floor or the current one, and CompleteEdit commits it.
 */
using UnityEngine;
using Core.Base;

public class FloorManager : MonoBehaviour
{
	private CIUserFurniture BackUpFloor = new CIUserFurniture();

	public CIUserFurniture CurrentFloor
	{
		get { return BackUpFloor; }
	}
	public CIUserFurniture EditFloor
    { get; private set; }

	public void SetFloorFirst (CIUserFurniture furniture)
	{
		BackUpFloor = furniture;
	}

	public static bool IsDefaultFloorID(int id)
	{
		return id == 0 || id == RoomManager.instance.DefaultFloorId;
	}
	public bool IsDefaultFloor()
	{
		return IsDefaultFloorID(BackUpFloor.furniture_id);
	}

	public void StartEdit (CIUserFurniture furniture = null)
	{
		EditFloor = furniture ?? BackUpFloor;
	}
	/// <summary>
	/// Does nothing without an open edit; otherwise commits and clears it, and tells rItemManager
	/// the new and old floors, passing null for either that is a default floor (id 0 or the room
	/// default).
	/// </summary>
	public void CompleteEdit(RItemManager rItemManager = null)
	{
		if (EditFloor == null)
		{
			return;
		}
		var oldFloor = BackUpFloor;
		BackUpFloor = EditFloor;
		var newFloor = EditFloor;
		EditFloor = null;

		if (rItemManager != null)
		{
			if (IsDefaultFloorID(oldFloor.furniture_id))
			{
				oldFloor = null;
			}
			if (IsDefaultFloorID(newFloor.furniture_id))
			{
				newFloor = null;
			}

			rItemManager.BackFloor(newFloor, oldFloor);
		}
	}
}
