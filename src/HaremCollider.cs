/*
 * Tap target whose OnTap stores the pointer's world position; min and max bound the reaction value
 * the manager picks when it is tapped.
 */
using UnityEngine;

public class HaremCollider : MonoBehaviour
{
		public float aspect_ratio;
		public float posX;
		public float posY;
		public int min;
		public int max;

		private void Start ()
		{
		}

		void Update ()
		{
		}

		public void OnTap ()
		{
				posX = Camera.main.ScreenToWorldPoint (Input.mousePosition).x;
				posY = Camera.main.ScreenToWorldPoint (Input.mousePosition).y;
		}
}
