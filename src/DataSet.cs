/*
 * Plain container of integer id, position, direction and value fields.
 */
using UnityEngine;

public class DataSet
{
	public DataSet()
	{
	}
	public int id;
	public int pos_x;
	public int pos_y;
	public int direction;
	public int value;
}
