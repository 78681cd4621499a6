using UnityEngine;

/// <summary>
/// 左右の壁紙の管理 (FloorManagerの壁版). 編集中の壁は左右どちらかに置かれる.
/// </summary>
public class WallManager : MonoBehaviour
{
	// CIUserFurniture.direction の値
	public enum Walltype
	{
		left = 0,
		right = 1,
	}

	private CIUserFurniture BackUpWallLeft = new CIUserFurniture();
	private CIUserFurniture BackUpWallRight = new CIUserFurniture();

	public CIUserFurniture CurrentWallLeft
	{
		get { return BackUpWallLeft; }
	}
	public CIUserFurniture CurrentWallRight
	{
		get { return BackUpWallRight; }
	}
	public CIUserFurniture EditWall
	{ get; private set; }
	public Walltype EditWalltype
	{ get; private set; }

	public void SetWallFirst(CIUserFurniture furniture)
	{
		if ((Walltype)furniture.direction == Walltype.right)
		{
			BackUpWallRight = furniture;
		}
		else
		{
			BackUpWallLeft = furniture;
		}
	}

	private CIUserFurniture GetCurrentWall(Walltype wallType)
	{
		return wallType == Walltype.right ? BackUpWallRight : BackUpWallLeft;
	}

	public static bool IsDefaultWallID(int id)
	{
		return id == 0 || id == RoomManager.instance.DefaultWallid;
	}
	public bool IsDefaultWall(Walltype wallType)
	{
		return IsDefaultWallID(GetCurrentWall(wallType).furniture_id);
	}

	public void StartEdit(Walltype wallType, CIUserFurniture furniture = null)
	{
		EditWalltype = wallType;
		EditWall = furniture ?? GetCurrentWall(wallType);
	}

	/// <summary>
	/// 編集中の壁を反対側に移す.
	/// </summary>
	public Walltype SwapEditWalltype()
	{
		EditWalltype = EditWalltype == Walltype.left ? Walltype.right : Walltype.left;
		return EditWalltype;
	}

	public void CompleteEdit(RItemManager rItemManager = null)
	{
		if (EditWall == null)
		{
			return;
		}
		var oldWall = GetCurrentWall(EditWalltype);
		if (EditWalltype == Walltype.right)
		{
			BackUpWallRight = EditWall;
		}
		else
		{
			BackUpWallLeft = EditWall;
		}
		var newWall = EditWall;
		EditWall = null;

		if (rItemManager != null)
		{
			if (IsDefaultWallID(oldWall.furniture_id))
			{
				oldWall = null;
			}
			if (IsDefaultWallID(newWall.furniture_id))
			{
				newWall = null;
			}

			rItemManager.BackWall(newWall, oldWall);
		}
	}
}
