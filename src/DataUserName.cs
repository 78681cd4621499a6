/*
 * Holds a first and last name, each starting as empty.
 */
using UnityEngine;

public class DataUserName
{
	public string first_name = string.Empty;
	public string last_name = string.Empty;

	public DataUserName()
	{
	}
}
