/*
 * Drives the game through Host as a player would. Host.Start opens a scene, and Host.Do taps
 * buttons by label, drags a board cell given as row and column, holds a button, types, or waits
 * some seconds. Both return screen text that the assertions search. GameTest resets the engine and
 * game state before each test, so each test chooses its own start scene and sets any progress it
 * needs through GameData first.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the game, tried as a player would through the host.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Reset in GameTest sets the current group to Normal, so these are the Normal packages.
	/// </summary>
	Package[] Packages => GameController.currentPackageGroup.packages;

	[Fact]
	public void StartOpensHomeAndTheManagersOutliveSceneLoads()
	{
		Assert.StartsWith("== HomeScene ==", Host.Start("LoadScene"));
		SoundManager manager = SoundManager.sharedManager;

		Assert.StartsWith("== PackageScene ==", Host.Do("tap Normal"));
		// The manager found in HomeScene must still count as a live object and still be playing
		// music after PackageScene loads.
		Assert.True(manager);
		Assert.True(manager.audioSourceMusic.isPlaying);
	}

	[Fact]
	public void HomeOpensThePackageListOfEachMode()
	{
		Host.Start("HomeScene");
		// 180 fits 60 levels at 3 stars each. Index 59 is the pack's last level, as a later test
		// shows.
		Assert.Contains("[Levels A 0/180]", Host.Do("tap Normal"));
		Host.Do("tap Back");

		Assert.StartsWith("== PackageScene ==", Host.Do("tap Moving"));
		Assert.Equal(Constant.GameMode.Moving, GameController.gameMode);
		Host.Do("tap Back");
		Host.Do("tap Star");
		Assert.Equal("Star", GameController.gameModeName);
	}

	[Fact]
	public void PackageListShowsStarsLocksAndOpensLevels()
	{
		GameData.getSharedGamedata().SetLevelDataForLevel(Packages[0], "1", new LevelUserData { numStars = 3, bestMove = 1 });
		GameData.getSharedGamedata().CheckClearPackage(Packages[0]);

		string screen = Host.Start("PackageScene");
		// Three stars on level 1 give A a count of 3/180. Clearing A marks it Finished and unlocks
		// B, while C stays locked.
		Assert.Contains("[Levels A 3/180] Finished\n[Levels B 0/180]\n[Levels C] Lock", screen);
		Assert.Contains("\n3\n", screen);
		// A locked pack shows which pack to clear first. Close dismisses that message before the
		// next tap.
		Assert.Contains("Clear Levels B to play this pack", Host.Do("tap Levels C"));
		Host.Do("tap Close");
		Assert.Contains("Levels B", Host.Do("tap Levels B"));
		Assert.StartsWith("== PackageScene ==", Host.Do("tap Back"));
	}

	[Fact]
	public void LevelListShowsStarsAndLocksAndOpensALevel()
	{
		GameController.currentPackage = Packages[0];
		GameData.getSharedGamedata().SetLevelDataForLevel(Packages[0], "1", new LevelUserData { numStars = 2, bestMove = 2 });

		string screen = Host.Start("LevelScene");
		Assert.Contains("[1] Star Star\n[2]\n[3] Lock", screen);
		// Tapping locked level 3 must leave the scene as it is, since the next tap opens level 2
		// from the same list.
		Host.Do("tap 3");
		Assert.Contains("Level 2", Host.Do("tap 2"));
		Assert.StartsWith("== LevelScene ==", Host.Do("tap Back"));
	}

	[Fact]
	public void PlayingALevelMovesTilesAndClearsItWithStarsByMoves()
	{
		Play(0, 0);
		// Dismisses the tutorial of the first level.
		Host.Do("tap OK");
		// Rows are tab-separated and "." is an empty cell. The tile at (0,1) does not move into
		// the hole at (1,1), so the grid is unchanged.
		Assert.Contains("0*\t7*\t3\t\n6\t.\t4", Host.Do("drag 0 1 down"));
		Assert.Contains("0*\t7*\t3\t\n6\t4\t4", Host.Do("drag 2 1 up"));
		Host.Do("drag 1 1 down");
		string screen = Host.Do("drag 1 0 right");
		// Four drags but "Move 3": the refused first drag is not counted, while up, back down and
		// right each count.
		Assert.Contains("Move 3", screen);

		// The win shows only after the ball has run, hence the wait. It ends on Tile7, and 3 moves
		// against a target of 1 earn 1 star.
		screen = Host.Do("wait 3");
		Assert.Equal("Tile7", Board.ball.transform.parent.gameObject.name);
		Assert.Contains("stars: 1\nLevel cleared!", screen);
		Assert.Contains("Moves 3\nTarget 1\nBest 3", screen);
		Assert.Equal(1, GameData.getSharedGamedata().GetStarsForLevel(Packages[0], "1"));
	}

	[Fact]
	public void UndoTakesBackTheLastMove()
	{
		Play(0, 0);
		Host.Do("drag 2 1 up");
		string screen = Host.Do("tap Undo");

		// The grid and the move count return to those at the level's start.
		Assert.Contains("6\t.\t4\t\n11*\t4\t2*", screen);
		Assert.Contains("Move 0", screen);
	}

	[Fact]
	public void RestartBackAndPauseAreIgnoredWhileTheBallRunsToAWin()
	{
		Play(0, 1);
		Assert.Contains("Paused", Host.Do("tap Pause"));
		// While paused, a drag is not counted.
		Assert.Contains("Move 0", Host.Do("drag 2 2 left"));
		Assert.DoesNotContain("Paused", Host.Do("tap Resume"));
		Assert.Contains("Move 1", Host.Do("drag 2 2 left"));
		Assert.Contains("Move 0", Host.Do("tap Restart"));
		Assert.StartsWith("== LevelScene ==", Host.Do("tap Back"));

		Play(0, 1);
		// Once the hint moves are done the ball runs to the win. Pause, Back and Restart then
		// leave the game as it is, so it still clears.
		Solve();
		Assert.DoesNotContain("Paused", Host.Do("tap Pause"));
		Assert.StartsWith("== GameScene ==", Host.Do("tap Back"));
		Assert.Contains("Level cleared!", Host.Do("tap Restart") + Host.Do("wait 2"));
	}

	[Fact]
	public void HintStartsOverAndShowsAndAllowsOnlyTheNextMove()
	{
		Play(0, 0);
		Host.Do("tap OK");
		Host.Do("drag 2 1 up");
		string screen = Host.Do("tap Hint");
		// Hint costs one hint, one below the 3 of fresh data, and restarts the board from its
		// first state.
		Assert.Contains("Hint (2)", screen);
		Assert.Contains("6\t.\t4\t\n11*\t4\t2*", screen);
		Assert.Contains("hint: ArrowRight into (1,1)", screen);

		// Only the hinted move counts: the earlier move up gives Move 0, and the hinted move right
		// into (1,1) gives Move 1.
		Assert.Contains("Move 0", Host.Do("drag 2 1 up"));
		Assert.Contains("Move 1", Host.Do("drag 1 0 right"));

		Play(0, 1);
		GameData.getSharedGamedata().numHint = 0;
		// With no hints left, Hint opens the shop.
		Assert.Contains("Shop", Host.Do("tap Hint"));
	}

	[Fact]
	public void MovingLevelCountsDownRunsTheBallFasterWhileHeldAndEndsInGameOver()
	{
		// Level index 9 is a Moving level. Its screen has a Faster button and a countdown that
		// starts at 3 and shows Go! half a second later.
		string screen = Play(0, 9);
		Assert.Contains("[Faster]\n", screen);
		Assert.Contains("Go!", Host.Do("wait 0.5"));
		Assert.Contains("\n3\n", screen);

		Host.Do("wait 5");
		Assert.Equal(Board.ballSpeedSlow, Board.ballSpeed);
		Vector3 start = Board.ball.transform.position;
		Host.Do("wait 0.5");
		float slow = Vector3.Distance(start, Board.ball.transform.position);
		start = Board.ball.transform.position;
		Host.Do("hold Faster 0.5");
		// Holding Faster for 0.5 s must cover more than three times the distance of 0.5 s at the
		// slow speed.
		Assert.True(Vector3.Distance(start, Board.ball.transform.position) > 3 * slow);

		Host.Do("hold Faster 3");
		Assert.Contains("Game over", Host.Do("wait 2"));
	}

	[Fact]
	public void NextLevelAndAfterTheLastOneThePackageIsCompleted()
	{
		Play(0, 1);
		Solve();
		Host.Do("wait 3");
		// Level labels are one above the index, so Next after index 1 opens Level 3.
		Assert.Contains("Level 3", Host.Do("tap Next"));

		Play(0, 59);
		Solve();
		Host.Do("wait 4");
		// Next after the pack's last level shows the pack as completed, and Continue goes on to
		// the package list.
		Assert.Contains("Levels A completed!", Host.Do("tap Next"));
		Assert.Contains("[Levels B 0/180]", Host.Do("tap Continue"));
	}

	[Fact]
	public void TutorialShowsOnTheFirstLevelOnly()
	{
		Assert.Contains("Slide a tile", Play(0, 0));
		Assert.DoesNotContain("Slide a tile", Host.Do("tap OK"));
		Assert.DoesNotContain("Slide a tile", Play(0, 1));
	}

	[Fact]
	public void SettingsToggleSoundAndMusicAndReachTheServices()
	{
		Host.Start("LoadScene");
		Assert.Contains("[Sound] sound_off", Host.Do("tap Sound"));
		Assert.Contains("[Music] music_off", Host.Do("tap Music"));
		Assert.True(GameData.getSharedGamedata().isSoundOff);
		Assert.False(SoundManager.sharedManager.audioSourceMusic.isPlaying);

		// Rate, Leaderboard and Remove Ads leave only log lines, which are checked below.
		Host.Do("tap Rate");
		Host.Do("tap Leaderboard");
		Assert.Contains("Shop", Host.Do("tap Shop"));
		Host.Do("tap Remove Ads");
		Assert.Contains("open URL market://", log.ToString());
		Assert.Contains("show the leaderboard", log.ToString());
		Assert.Contains("Remove All Ads not bought: the market answered unpaid", log.ToString());
	}

	[Fact]
	public void ProgressSavedOnQuitIsFoundAtTheNextStart()
	{
		Host.Start("LoadScene");
		Play(0, 0);
		Solve();
		Host.Do("wait 3");
		// The quit message is what writes the save. Reset then drops the objects and the loaded
		// data but keeps the file, so the next start reads 3 stars back.
		Engine.Broadcast("OnApplicationQuit");

		Reset();
		Host.Start("LoadScene");
		Assert.Contains("[Levels A 3/180]", Host.Do("tap Normal"));
	}

	[Fact]
	public void ExportLevelSolvesAndWritesEachLevel()
	{
		Host.Start("ExportLevel");
		Host.Do("type Level 59");
		// One run from level 59 writes 59.txt and 60.txt, and each must equal the file shipped
		// with the game.
		Assert.Contains("LEVEL 60 SAVE TO FILE", Host.Do("tap Run"));

		string shipped = Path.Combine(System.AppContext.BaseDirectory, "Resources/Levels/Normal/Basic A/");
		Assert.Equal(File.ReadAllText(shipped + "59.txt"), File.ReadAllText(Path.Combine(dataPath, "59.txt")));
		Assert.Equal(File.ReadAllText(shipped + "60.txt"), File.ReadAllText(Path.Combine(dataPath, "60.txt")));
		Assert.Contains("==== SOLVE ====60", log.ToString());

		// A second run in the same session still reads the pack's levels.
		Host.Do("type Level 58");
		Host.Do("tap Run");
		Assert.Equal(File.ReadAllText(shipped + "58.txt"), File.ReadAllText(Path.Combine(dataPath, "58.txt")));
	}

	[Fact]
	public void PathTestAndTheFpsDisplayRun()
	{
		Host.Start("PathTest");
		Host.Do("wait 1");
		Play(0, 1);
		// The frame-rate display shows 30 fps after the level has run for 3 seconds.
		Assert.Contains("(30 fps)", Host.Do("wait 3"));
		Assert.DoesNotContain("exception", log.ToString());

		// A curve with no start point yet ends at once, at its first point.
		PipeCirlce pipe = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Tile3"))).GetComponent<Tile>().pipe as PipeCirlce;
		bool didEnd = false;
		// didEnd starts false, so the true value must come from the call.
		Assert.Equal(pipe.point1.position, pipe.UpdateBallPosition(0.1f, ref didEnd));
		Assert.True(didEnd);
	}
}
