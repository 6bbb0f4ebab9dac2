/*
 * Serializable holder for an array of package groups.
 */
using System;
using UnityEngine;

[Serializable]
public class GameLevelData
{
	public PackageGroup[] packageGroups;

	public GameLevelData ()
	{
	}
}
