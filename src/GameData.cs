/*
 * Keeps the player's settings, hint count and per-level progress in one serializable object,
 * shared through a static instance that is loaded on first use. Progress is split by mode into
 * three dictionaries, each mapping a package name to a dictionary keyed by level file name. That
 * inner dictionary also holds the marker keys "finished" and "unlocked", and the mere presence of
 * a key records package state. GetSaveProgressDic picks the mode dictionary, and GetSaveProgress
 * adds a missing package entry on demand. The setters, the unlock and finish checks and
 * CheckClearPackage all go through GetSaveProgress, while GetLevelDataForLevel and the star totals
 * only read and never add entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameData
{
    /// <summary>
    /// Filled on the first getSharedGamedata call and reused after that; the constructor never sets
    /// it.
    /// </summary>
    static GameData sharedGameData;
    public bool isRated = false;
    public bool isAdmobEnable = true;
    public bool isSoundOff = false;
    public bool isMusicOff = false;
    public int numHint = 3;
    /// <summary>
    /// Keyed first by package name, then by a level's fileName or by a marker key.
    /// </summary>
    public Dictionary<string, Dictionary<string, LevelUserData>> saveProgressNormal;
    public Dictionary<string, Dictionary<string, LevelUserData>> saveProgressMoving;
    public Dictionary<string, Dictionary<string, LevelUserData>> saveProgressStar;

    /// <summary>
    /// A new object starts with empty progress, so no package counts as unlocked or finished until
    /// a marker key is added.
    /// </summary>
    public GameData()
    {
        isRated = false;
        isAdmobEnable = true;
        isSoundOff = false;
        isMusicOff = false;
        numHint = 3;

        saveProgressNormal = new Dictionary<string, Dictionary<string, LevelUserData>>();
        saveProgressMoving = new Dictionary<string, Dictionary<string, LevelUserData>>();
        saveProgressStar = new Dictionary<string, Dictionary<string, LevelUserData>>();
    }

    public static GameData getSharedGamedata()
    {
        // The loaded object is cached, so every later call shares the same instance and its
        // changes; if LoadGame returns null, the next call loads again.
        if (sharedGameData == null)
        {
            sharedGameData = SaveLoad.LoadGame();
        }

        return sharedGameData;
    }

	#region SaveProgress
    public Dictionary<string, Dictionary<string, LevelUserData>> GetSaveProgressDic(string mode)
    {
        // A Compare result of 0 means a case-sensitive match under the current culture; an unknown
        // or null mode falls through to null.
        if (String.Compare(mode, PackageGroup.MODE_NORMAL) == 0)
            return saveProgressNormal;
        else if (String.Compare(mode, PackageGroup.MODE_MOVING) == 0)
            return saveProgressMoving;
        else if (String.Compare(mode, PackageGroup.MODE_STAR) == 0)
            return saveProgressStar;
        return null;
    }

    public LevelUserData GetLevelDataForLevel(Package pkg, string level)
    {
        // Pure lookup: returns null when the mode, package or level has no entry, and creates
        // nothing.
        Dictionary<string, Dictionary<string, LevelUserData>> packageProgress = GetSaveProgressDic(pkg.modeName);
        if (packageProgress != null && packageProgress.ContainsKey(pkg.name))
        {
            Dictionary<string, LevelUserData> levelUserData = packageProgress[pkg.name];
            if (levelUserData!= null && levelUserData.ContainsKey(level))
            {
                return levelUserData[level];
            }
        }

        return null;
    }

    /// <summary>
    /// Merges a result so that stars only rise and bestMove only falls. Returns true when the level
    /// is first recorded or its stars rise, and false for an unknown mode. Example: saved 2 stars
    /// and 15 moves, new result 1 star and 12 moves, gives 2 stars and 12 moves and returns false.
    /// </summary>
    public bool SetLevelDataForLevel(Package pkg, string level, LevelUserData levelData)
    {
        bool isLevelRewarded = false;
        Dictionary<string, LevelUserData> levelUserData = GetSaveProgress(pkg);
        if (levelUserData != null)
        {
            if (levelUserData.ContainsKey(level))
            {
                // The stored object is updated in place, and the passed levelData is discarded.
                LevelUserData beforeLevelData = levelUserData[level];
                if ( levelData.numStars > beforeLevelData.numStars)
                {
                    beforeLevelData.numStars = levelData.numStars;
                    isLevelRewarded = true;
                }

                // Checked separately from stars, so a lower move count is kept even when the star
                // count does not improve.
                if (levelData.bestMove < beforeLevelData.bestMove)
                {
                    beforeLevelData.bestMove = levelData.bestMove;
                }
            }
            else
            {
                // A first result is stored as the caller's own object, not as a copy.
                levelUserData[level] = levelData;
                isLevelRewarded = true;
            }

        }

        return isLevelRewarded;
    }

    public int GetStarsForLevel(Package pkg, string level)
    {
        // Returns 0 for unplayed levels and for unknown modes.
        LevelUserData levelData = GetLevelDataForLevel(pkg, level);
        if (levelData != null)
        {
            return levelData.numStars;
        }

        return 0;
    }

    /// <summary>
    /// The group's name, not a package's modeName, selects the mode dictionary, so the sum is 0
    /// unless that name equals one of the three mode strings. Only keys matching a level's fileName
    /// are added, which leaves the marker keys out.
    /// </summary>
    public int GetTotalStarsOfPackageGroup(PackageGroup pkgGroup)
    {
        int totalGetStar = 0;
        Dictionary<string, Dictionary<string, LevelUserData>> packageGroupProgress = GetSaveProgressDic(pkgGroup.name);
        if (packageGroupProgress != null)
        {
            foreach (Package pkg in pkgGroup.packages)
            {
                if (packageGroupProgress.ContainsKey(pkg.name))
                {
                    Dictionary<string, LevelUserData> levelUserData = packageGroupProgress[pkg.name];
                    if (levelUserData != null)
                    {
                        foreach (Level level in pkg.levels)
                        {
                            if (levelUserData.ContainsKey(level.fileName))
                            {
                                totalGetStar += levelUserData[level.fileName].numStars;
                            }
                        }
                    }
                }
            }
        }

        return totalGetStar;
    }

    /// <summary>
    /// Same sum for one package, using its modeName. Example: level "1" with 3 stars, level "2"
    /// with 1 star and no other entries gives 4.
    /// </summary>
    public int GetTotalStarsOfPackage(Package pkg)
    {
        int totalGetStar = 0;
        Dictionary<string, Dictionary<string, LevelUserData>> packageGroupProgress = GetSaveProgressDic(pkg.modeName);
        if (packageGroupProgress != null && packageGroupProgress.ContainsKey(pkg.name))
        {
            Dictionary<string, LevelUserData> levelUserData = packageGroupProgress[pkg.name];
            if (levelUserData != null)
            {
                foreach (Level level in pkg.levels)
                {
                    if (levelUserData.ContainsKey(level.fileName))
                    {
                        totalGetStar += levelUserData[level.fileName].numStars;
                    }
                }
            }
        }

        return totalGetStar;
    }

    /// <summary>
    /// Creates and stores an empty level map when the package has none, so callers can write into
    /// the result directly; returns null only for an unknown mode.
    /// </summary>
    public Dictionary<string, LevelUserData> GetSaveProgress(Package pkg)
    {
        Dictionary<string, Dictionary<string, LevelUserData>> packageProgress = GetSaveProgressDic(pkg.modeName);
        if (packageProgress!= null)
        {
            Dictionary<string, LevelUserData> packageLevelPrgress = null;
            if (packageProgress.ContainsKey(pkg.name))
            {
                packageLevelPrgress = packageProgress[pkg.name];
            }
            else
            {
                packageLevelPrgress = new Dictionary<string, LevelUserData>();
                packageProgress[pkg.name] = packageLevelPrgress;
            }

            return packageLevelPrgress;
        }

        return null;
    }

    /// <summary>
    /// Marks pkg finished and the next package unlocked. Returns true only the first time the next
    /// package gets unlocked; false for the last package, or one not in the current group
    /// (reference match), which have no next package.
    /// </summary>
    public bool CheckClearPackage(Package pkg)
    {
        // Finds pkg by reference. If pkg is absent, the loop ends at Length and nextIdx falls past
        // the end. Example: in a group of 3, pkg at index 1 unlocks index 2, while pkg at index 2
        // gets nextIdx 3 and returns false.
        int pkgIdx = 0;
        foreach (Package p in GameController.currentPackageGroup.packages)
        {
            if (p == pkg)
            {
                break;
            }
            pkgIdx++;
        }

        int nextIdx = pkgIdx + 1;

        Dictionary<string, LevelUserData> data = GetSaveProgress(pkg);
        // Marker entries are empty LevelUserData objects, since only the key's presence matters;
        // pkg is marked finished even when it is absent from the current group.
        if (!data.ContainsKey("finished"))
        {
            data["finished"] = new LevelUserData();
        }

        if (nextIdx < GameController.currentPackageGroup.packages.Length)
        {
            Package nextPkg = GameController.currentPackageGroup.packages[nextIdx];
            data = GetSaveProgress(nextPkg);

            if (!data.ContainsKey("unlocked"))
            {
                data["unlocked"] = new LevelUserData();

                return true;
            }
        }

        return false;
    }

    public bool CheckPackageUnlocked(Package pkg)
    {
        // Goes through GetSaveProgress, so even this check adds an empty entry for a package never
        // seen before.
        Dictionary<string, LevelUserData> data = GetSaveProgress(pkg);
        if (data != null)
        {
            return data.ContainsKey("unlocked"); 
        }

        return false;
    }

    public void SetPackageUnlocked(Package pkg)
    {
        Dictionary<string, LevelUserData> data = GetSaveProgress(pkg);
        if (data != null)
        {
            // Overwrites any existing marker and, unlike CheckClearPackage, does not report
            // whether the package was newly unlocked.
            data["unlocked"] = new LevelUserData();
        }
    }

    public bool CheckPackageFinished(Package pkg)
    {
        Dictionary<string, LevelUserData> data = GetSaveProgress(pkg);
        if (data != null)
        {
            return data.ContainsKey("finished");
        }

        return false;
    }
	#endregion //SaveProgress
}
