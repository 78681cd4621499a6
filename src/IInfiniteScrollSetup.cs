/*
 * Infinite scroll callbacks: one after item setup, and one per item update with its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem( int itemCount, GameObject obj );
}
