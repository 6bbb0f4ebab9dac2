using System;
using System.Collections.Generic;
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
	/// <summary>What the game logs.</summary>
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(log);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Reset();
		Host.Init();
	}

	public void Dispose()
	{
		Reset();
		Directory.Delete(dataPath, true);
		Console.SetOut(console);
	}

	/// <summary>As if the program ended: the objects and the loaded data are gone, the save stays.</summary>
	protected static void Reset()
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

	/// <summary>Opens a level of the Normal group in GameScene.</summary>
	protected static string Play(int package, int level)
	{
		GameController.currentPackage = GameController.currentPackageGroup.packages[package];
		GameController.currentLevelIdx = level;
		return Host.Start("GameScene");
	}

	protected static Board Board => Engine.SceneObjects.Select(go => go.GetComponent<Board>()).First(b => b);

	protected static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	/// <summary>Drags the tiles as the level's hint lines say, as a player would.</summary>
	protected static string Solve()
	{
		string screen = "";
		foreach (MoveData move in Field<List<MoveData>>(Board, "hint"))
			screen = Host.Do("drag " + move.from.r + " " + move.from.c + " " + (move.to.r < move.from.r ? "up" : move.to.r > move.from.r ? "down" : move.to.c < move.from.c ? "left" : "right"));
		return screen;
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
