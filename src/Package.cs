/*
 * Describes a level pack within a mode; GetPackage builds one with 60 levels named "1" to "60" and
 * leaves modeName unset.
 */
using System;

[Serializable]
public class Package
{
	public string modeName;
	public string name;
    public string displayName;
    public int numStarsToUnlock = 0;
    public Level[] levels;

	public Package ()
	{
	}

	public static Package GetPackage(string pkgName, string groupPath)
	{
		Package pkg = new Package();
		pkg.name = pkgName;
		
		int numLevel = 60;
		
		Level[] levels = new Level[numLevel];
		for (int i = 0; i < numLevel; ++i)
		{
			Level level = new Level();
			level.fileName = (i+1).ToString();
			levels[i] = level;
		}
		
		pkg.levels = levels;
		
		return pkg;
	}

    public Level GetLevel(int levelIdx)
    {
        // Any index at or past the end falls back to the first level, while a negative index still
        // throws.
        if (levelIdx < levels.Length)
        {
            return levels[levelIdx];
        }
        else
        {
            return levels[0];
        }
    }
}
