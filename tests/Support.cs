using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own data folder and a fresh engine and game state.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Reset();
		Host.Init();
	}

	public void Dispose()
	{
		Reset();
		Directory.Delete(dataPath, true);
	}

	static void Reset()
	{
		foreach (GameObject go in Engine.SceneObjects)
			Object.Destroy(go);
		Engine.sceneName = null;
		typeof(GameData).GetField("sharedGameData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		GameController.gameMode = Constant.GameMode.Normal;
		GameController.gameModeName = "Normal";
		GameController.gameStatus = GameController.GameStatus.Playing;
		GameController.nShowAdmob = 1;
		GameController.currentPackageGroup = PackageGroup.GetPackageGroup("Normal");
	}

	/// <summary>Reads the cells of a level's board, as Board and ExportLevel read them.</summary>
	internal static Puzzle.Node[] Nodes(string board) => Regex.Matches(board, @"\(([^\(\)]+)\)").Select(m =>
	{
		int[] values = m.Groups[1].Value.Split(',').Select(int.Parse).ToArray();
		return new Puzzle.Node(values[0], values.Length > 1 && values[1] == 1);
	}).ToArray();

	/// <summary>The solver's answer: steps, then the states of the path found.</summary>
	internal static (int steps, Puzzle.State[] states) Solve(Puzzle.Node[] nodes, int timeLimit = 10000)
	{
		Puzzle.PuzzleStrategy strategy = new Puzzle.PuzzleStrategy { timeLimit = timeLimit };
		int steps = 0;
		Puzzle.State[] states = null;
		strategy.OnPuzzleSolved += (s, time, examined) => steps = s;
		strategy.DidFindPath += found => states = found;
		strategy.Solve(nodes, Puzzle.Heuristic.ManhattanDistance);
		return (steps, states);
	}
}
