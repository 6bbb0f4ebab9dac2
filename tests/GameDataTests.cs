/*
 * Checks the progress that GameData keeps and SaveLoad writes: stars and best moves per level,
 * clearing and unlocking packages, and a save read back from the data folder that GameTest creates
 * for each test.
 */
using System.IO;
using Xunit;

public class GameDataTests : GameTest
{
	[Fact]
	public void StarsOnlyRiseAndBestMovesOnlyFall()
	{
		GameData data = GameData.getSharedGamedata();
		Package pkg = GameController.currentPackageGroup.packages[0];

		// Trace: 2 stars in 10 moves returns true. 1 star in 8 moves returns false, yet 8 is kept
		// as the best. 3 stars in 12 moves returns true, but the best stays 8. The stored record
		// ends as 3 stars and 8 moves.
		Assert.True(data.SetLevelDataForLevel(pkg, "1", new LevelUserData { numStars = 2, bestMove = 10 }));
		Assert.False(data.SetLevelDataForLevel(pkg, "1", new LevelUserData { numStars = 1, bestMove = 8 }));
		Assert.True(data.SetLevelDataForLevel(pkg, "1", new LevelUserData { numStars = 3, bestMove = 12 }));

		LevelUserData level = data.GetLevelDataForLevel(pkg, "1");
		Assert.Equal(3, level.numStars);
		Assert.Equal(8, level.bestMove);
	}

	[Fact]
	public void ClearingAPackageMarksItFinishedAndUnlocksTheNextOnce()
	{
		GameData data = GameData.getSharedGamedata();
		Package[] packages = GameController.currentPackageGroup.packages;

		Assert.False(data.CheckPackageUnlocked(packages[1]));
		// The first clear of packages[0] returns true and unlocks packages[1]. The repeat clear
		// below returns false.
		Assert.True(data.CheckClearPackage(packages[0]));
		Assert.True(data.CheckPackageUnlocked(packages[1]));
		Assert.True(data.CheckPackageFinished(packages[0]));
		Assert.False(data.CheckClearPackage(packages[0]));

		// The test expects a clear of packages[4] to return false while that package still reads
		// as finished.
		Assert.False(data.CheckClearPackage(packages[4]));
		Assert.True(data.CheckPackageFinished(packages[4]));
	}

	[Fact]
	public void SaveIsReadBackAtTheNextLoad()
	{
		GameData.getSharedGamedata().numHint = 7;
		GameData.getSharedGamedata().isMusicOff = true;
		SaveLoad.SaveGame();

		// The 7 differs from the 3 hints that fresh data gets, so the assertion shows the value
		// came from the file.
		GameData loaded = SaveLoad.LoadGame();
		Assert.Equal(7, loaded.numHint);
		Assert.True(loaded.isMusicOff);
	}

	[Fact]
	public void UnreadableSaveGivesFreshData()
	{
		// Overwrites the save in this test's data folder with text that is not a save.
		File.WriteAllText(Path.Combine(dataPath, "savedGames.gd"), "not a save");

		Assert.Equal(3, SaveLoad.LoadGame().numHint);
	}
}
