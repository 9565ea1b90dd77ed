/*
 * Adds a GetActive extension that returns a GameObject's own active flag (activeSelf), ignoring
 * whether its parents are active.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static bool GetActive(this GameObject go)
	{
		return go.activeSelf;
	}
}
