/*
 * Groups three settable RectTransform references, System, App and Scene, for UI code.
 */
using UnityEngine;

/// <summary>
/// UI関連Transform操作用
/// </summary>
public class AppUI
{
	public RectTransform System { get; set; }
    public RectTransform App { get; set; }
    public RectTransform Scene { get; set; }
}
