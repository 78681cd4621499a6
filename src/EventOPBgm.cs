/*
 * Holds a BGM id that an opening bundle can set to replace the default.
 */
using UnityEngine;

public class EventOPBgm : MonoBehaviour
{
	public string EventOpBgmId=null;
}
