// The host: does Unity's part for the game. It builds the scenes (Scenes.cs), runs the frames, takes
// typed commands one a line and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What Unity's EventTrigger does for a held button: actions on press and on release.</summary>
public class PointerEvents : MonoBehaviour
{
	/// <summary>
	/// Do's hold command invokes down, runs frames for the held time, then invokes up.
	/// </summary>
	public UnityEvent down = new UnityEvent(), up = new UnityEvent();
}

public static partial class Host
{
	/// <summary>
	/// Frames run after loading and after every command so the action's effects appear on the
	/// printed screen.
	/// </summary>
	const int FramesPerCommand = 5;

	static void Main(string[] args)
	{
		Init();
		Console.Write(Start(args.Length > 0 ? args[0] : "LoadScene"));
		string line;
		// Stops at end of input or at a line that trims to quit, then broadcasts
		// OnApplicationQuit.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(Do(line));
		Engine.Broadcast("OnApplicationQuit");
	}

	public static string Start(string scene)
	{
		Engine.LoadScene(scene);
		Run(FramesPerCommand);
		return Screen();
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Frame();
	}

	/// <summary>Runs one command, then a few frames, and gives the screen.</summary>
	public static string Do(string command)
	{
		// Empty entries are dropped; an empty line gives no words and falls through to the help
		// text.
		string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = string.Join(" ", words.Skip(1));
		switch (words.FirstOrDefault())
		{
			case "tap":
				// rest rejoins every word after the command, so labels with spaces such as Remove
				// Ads match.
				Button button = FindButton(rest);
				// A missing or disabled button is ignored silently, but the frames below still
				// run.
				if (button && button.interactable)
					button.onClick.Invoke();
				break;
			case "hold":
				// Every word between the command and the last is the label and the last word is
				// the seconds, e.g. hold Faster 2.
				Button held = FindButton(string.Join(" ", words.Skip(1).SkipLast(1)));
				PointerEvents pointer = held ? held.GetComponent<PointerEvents>() : null;
				if (pointer && held.interactable)
				{
					pointer.down.Invoke();
					// Frames held are seconds divided by Time.deltaTime, truncated.
					Run((int)(Seconds(words.Last()) / Time.deltaTime));
					pointer.up.Invoke();
				}
				break;
			case "drag":
				// A short or non-numeric drag line throws from the parse or the index.
				Drag(int.Parse(words[1]), int.Parse(words[2]), words[3]);
				break;
			case "type":
				// The newest active object of that name wins; an InputField takes the rest of the
				// line, a Dropdown the third word as its index.
				GameObject field = Live().LastOrDefault(go => go.name == words[1]);
				if (field && field.GetComponent<InputField>() is InputField input)
					input.text = string.Join(" ", words.Skip(2));
				else if (field && field.GetComponent<Dropdown>() is Dropdown dropdown)
					dropdown.value = int.Parse(words[2]);
				break;
			case "wait":
				Run((int)(Seconds(words[1]) / Time.deltaTime));
				break;
			default:
				Console.WriteLine("commands: tap LABEL, hold LABEL SECONDS, drag R C up|down|left|right, type NAME TEXT, wait SECONDS, quit");
				break;
		}
		Run(FramesPerCommand);
		return Screen();
	}

	static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static GameObject[] Live() => Engine.SceneObjects.Where(go => go.activeInHierarchy).ToArray();

	static string Label(Button button)
	{
		// Empty child texts are skipped and the rest joined with spaces; with none, the object
		// name is the label.
		string[] texts = button.gameObject.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != "").ToArray();
		return texts.Length > 0 ? string.Join(" ", texts) : button.gameObject.name;
	}

	/// <summary>The newest active button whose object name, label or one of its texts is the label.</summary>
	static Button FindButton(string label) => Live().Select(go => go.GetComponent<Button>())
		.LastOrDefault(b => b && (b.gameObject.name == label || Label(b) == label || b.gameObject.GetComponentsInChildren<Text>().Any(t => t.text == label)));

	/// <summary>
	/// Reads the Board's private matrix field by reflection; PrintBoard handles a null result.
	/// </summary>
	public static GameObject[,] Matrix(Board board) => (GameObject[,])typeof(Board).GetField("matrix", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);

	/// <summary>Touches the tile at row r, column c and drags it one cell: began, moved, ended.</summary>
	static void Drag(int r, int c, string direction)
	{
		Board board = Live().Select(go => go.GetComponent<Board>()).FirstOrDefault(b => b);
		GameObject tile = board ? Matrix(board)[r, c] : null;
		if (!tile)
			return;
		Vector3 from = tile.transform.position;
		// One cell in world units, e.g. rect width 100 at world scale 0.5 gives a step of 50.
		float size = tile.GetComponent<RectTransform>().rect.width * tile.transform.lossyScale.x;
		// Any word other than up, down or left drags right.
		Vector3 step = direction == "up" ? new Vector3(0, size) : direction == "down" ? new Vector3(0, -size)
			: direction == "left" ? new Vector3(-size, 0) : new Vector3(size, 0);
		// Each phase takes its own frame; moved and ended both sit on the neighbouring cell.
		Touch(from, TouchPhase.Began);
		Touch(from + step, TouchPhase.Moved);
		Touch(from + step, TouchPhase.Ended);
		Input.touches = new Touch[0];
	}

	static void Touch(Vector3 world, TouchPhase phase)
	{
		Input.touches = new[] { new Touch { position = Camera.main.WorldToScreenPoint(world), phase = phase } };
		Engine.Frame();
	}

	public static string Screen()
	{
		StringBuilder screen = new StringBuilder("== " + Engine.sceneName + " ==\n");
		foreach (GameObject go in Engine.SceneObjects)
			if (go && go.transform.parent == null)
				Print(go, screen);
		foreach (string label in Engine.labels)
			screen.Append("label: " + label + "\n");
		return screen.ToString();
	}

	static void Print(GameObject go, StringBuilder screen)
	{
		// A canvas moved out of the camera's view, such as the Go text once it has left, is not seen.
		if (!go.activeSelf || go.transform.parent == null && go.GetComponent<Canvas>() && Math.Abs(go.transform.position.x) > Utilities.OrthographicBounds().size.x / 2)
			return;
		if (go.GetComponent<Button>() is Button button)
		{
			// The button's own image gives only its sprite name; other images fall back to their
			// object name; nulls are dropped.
			string marks = string.Concat(go.GetComponentsInChildren<Image>().Select(i => i == button.image ? i.sprite?.name : i.sprite?.name ?? i.gameObject.name)
				.Where(m => m != null).Select(m => " " + m));
			screen.Append("[" + Label(button) + "]" + marks + (button.interactable ? "" : " (disabled)") + "\n");
			// A button's children are not printed separately.
			return;
		}
		if (go.GetComponent<Text>() is Text text && text.text != "")
			screen.Append(text.text + "\n");
		// Counts active non-button children named Star, so the home screen's Star mode button is
		// not a star.
		int stars = Enumerable.Range(0, go.transform.childCount).Count(i => go.transform.GetChild(i).gameObject is GameObject star && star.name == "Star" && star.activeSelf && !star.GetComponent<Button>());
		if (stars > 0)
			screen.Append("stars: " + stars + "\n");
		if (go.GetComponent<InputField>() is InputField input)
			screen.Append(go.name + ": " + input.text + "\n");
		if (go.GetComponent<Dropdown>() is Dropdown dropdown)
			screen.Append(go.name + ": " + dropdown.value + "\n");
		if (go.GetComponent<Board>() is Board board)
			PrintBoard(board, screen);
		for (int i = 0; i < go.transform.childCount; i++)
			Print(go.transform.GetChild(i).gameObject, screen);
	}

	/// <summary>Rows of tile ids (a * marks a locked tile, . an empty cell), then the hint arrow if shown.</summary>
	static void PrintBoard(Board board, StringBuilder screen)
	{
		GameObject[,] matrix = Matrix(board);
		if (matrix == null)
			return;
		int n = matrix.GetLength(0);
		for (int r = 0; r < n; r++)
		{
			for (int c = 0; c < n; c++)
				screen.Append(matrix[r, c] ? matrix[r, c].name.Substring(4) + (matrix[r, c].GetComponent<Tile>().isLocked ? "*" : "") : ".").Append('\t');
			screen.Append('\n');
		}
		GameObject arrow = Live().FirstOrDefault(go => go.name.StartsWith("Arrow"));
		GameObject square = Live().FirstOrDefault(go => go.name == "HintSquare");
		if (arrow && square)
		{
			float width = board.GetComponent<RectTransform>().rect.width, cell = width / n;
			Vector3 p = board.transform.InverseTransformPoint(square.transform.position);
			// With width 400 and n 4 each cell is 100; square local (-150, 150) gives row
			// (200-150)/100 = 0, column (-150+200)/100 = 0.
			screen.Append("hint: " + arrow.name + " into (" + (int)((width / 2 - p.y) / cell) + "," + (int)((p.x + width / 2) / cell) + ")\n");
		}
	}
}
