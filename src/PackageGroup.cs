/*
 * Builds the list of packages for a game mode. Only "Normal" has package entries, stored as a flat
 * array of file-name and display-name pairs. GetPackageGroup loads a Package for each pair and
 * marks the first Normal package as unlocked in the shared GameData.
 */
using UnityEngine;
using System.Collections;
using System;
[Serializable]
public class PackageGroup
{
	public string name;
	public Package[] packages;
	
	/// <summary>
	/// Default state: one blank package.
	/// </summary>
	public PackageGroup (){
	name = "Package Group";
	Package package0 = new Package();
	this.packages = new Package[] {package0};
	}
	public static string MODE_NORMAL = "Normal";
	public static string MODE_MOVING = "Moving";
	public static string MODE_STAR = "Star";
	public static PackageGroup GetPackageGroup(string name)
	{
		PackageGroup packageGroup = new PackageGroup();
		packageGroup.name = name;
		string[] packageNames = GetPackageNames(name);
		ArrayList packageList = new ArrayList();
		int compareResult = string.Compare(name, MODE_NORMAL);
		// Walks the array two entries at a time; 10 entries give 5 packages, and for i = 1 it
		// reads entries 2 and 3, "Basic B" and "Levels B".
		for (int i = 0;i<packageNames.Length/2;i++) 
		{
			string binFilename = packageNames[i*2];
			string packageName = packageNames[i*2+1];
			Package package = Package.GetPackage(binFilename,null);
			package.modeName = name;
			package.displayName = packageName;
			if (compareResult==0 && i==0)
			{
				GameData.getSharedGamedata().SetPackageUnlocked(package);
			}
			packageList.Add(package);
		}
		packageGroup.packages = packageList.ToArray(typeof(Package)) as Package[];
		return packageGroup;
	}
	public static string[] GetPackageNames(string groupName)
	{
		if (string.Compare(groupName, MODE_NORMAL ) == 0 )
		{
			return new string[]{"Basic A", "Levels A", "Basic B", "Levels B", "Basic C", "Levels C", "Basic D", "Levels D", "Basic E", "Levels E"};
		}
		// Every mode other than Normal gets no entries, so its group has zero packages.
		return new string[0];
	}
}
