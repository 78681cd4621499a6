/*
 * Spawns a copy of HeartEffect under CreatPos and keeps the copy's local transform values.
 */
using UnityEngine;

public class CreateHarlemHeart : MonoBehaviour {
	public GameObject CreatPos;
	public GameObject HeartEffect;
	public void Creat()
	{
		GameObject buf = Instantiate(HeartEffect) as GameObject;
		buf.transform.SetParent(CreatPos.transform,false);
	}
}
