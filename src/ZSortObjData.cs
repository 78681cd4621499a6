/*
 * Plain data holder for one object's ID, position, footprint size and magnification, used as both
 * input and output of ZSort.setData.
 */
using UnityEngine;

/// <summary>
/// Zソート計算に必要な情報を入れるためだけのクラス
/// </summary>
public class ZSortObjData {

	public ZSortObjData(int _ID, float _x, float _y, float _z, int _width, int _height, float _InteriorMgnification)
	{
		ID    = _ID;
		posX  = _x;
		posY  = _y;
		posZ  = _z;
		width = _width;
		height= _height;
		InteriorMgnification = _InteriorMgnification;
	}

	public int   ID;
	public float posX;
	public float posY;
	public float posZ;
	public int width;
	public int height;
	public float InteriorMgnification;
};
