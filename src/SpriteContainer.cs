/*
 * Holds a public Sprite array for assignment in the inspector and has no behaviour of its own.
 */
using UnityEngine;


public class SpriteContainer : MonoBehaviour {

	public Sprite[] Sprites;
}
