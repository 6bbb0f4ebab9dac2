// The scenes and prefabs, built as the game's scene files would build them: objects, wired fields
// and buttons wired to the methods named.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

public static partial class Host
{
	/// <summary>
	/// Set on the first Init so later calls return before registering scenes and assets twice.
	/// </summary>
	static bool registered;

	/// <summary>Registers the scenes and the assets that the scripts load by path.</summary>
	public static void Init()
	{
		if (registered)
			return;
		registered = true;
		// Each name maps to the builder that creates that scene's objects when Engine.LoadScene is
		// given the name.
		Engine.RegisterScene("LoadScene", LoadScene);
		Engine.RegisterScene("HomeScene", HomeScene);
		Engine.RegisterScene("PackageScene", PackageScene);
		Engine.RegisterScene("LevelScene", LevelScene);
		Engine.RegisterScene("GameScene", GameScene);
		Engine.RegisterScene("ExportLevel", ExportLevelScene);
		Engine.RegisterScene("PathTest", PathTestScene);
		// Tile prefabs for ids 0 to 14 are stored under Prefabs/Tile plus the id, e.g.
		// Prefabs/Tile12, where PathTestScene loads them.
		for (int id = 0; id <= 14; id++)
			Resources.assets["Prefabs/Tile" + id] = Engine.Prefab(Tile(id));
		Resources.assets["Prefabs/Particle System Use Hat"] = Engine.Prefab(Make("Explosion", null, typeof(ParticleSystem)));
		// The shop popup's Close button has no target, so Popup wires it to the popup's own
		// HidePanelMain.
		Resources.assets["Prefabs/Canvas/Canvas Popup Shop"] = Engine.Prefab(Popup<CanvasGame>("Shop", ("Close", null, "HidePanelMain")).gameObject);
	}

	static GameObject Make(string name, Transform parent, params Type[] types)
	{
		// A RectTransform comes first on every object, so Size, Drag and PrintBoard can read a
		// rect from any of them.
		GameObject go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
		if (parent)
			go.transform.SetParent(parent);
		return go;
	}

	static RectTransform Size(GameObject go, float width, float height)
	{
		RectTransform rt = go.GetComponent<RectTransform>();
		// Offsets of minus and plus half the size around the anchors, e.g. 900 by 1600 gives
		// (-450, -800) and (450, 800).
		rt.offsetMin = new Vector2(-width / 2, -height / 2);
		rt.offsetMax = new Vector2(width / 2, height / 2);
		return rt;
	}

	static Text Text(string name, Transform parent, string text = "", bool active = true)
	{
		Text t = Make(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		// Texts can start inactive, such as PathCleared, a start tile's countdown and a locked
		// package's stars.
		t.gameObject.SetActive(active);
		return t;
	}

	static Image Image(string name, Transform parent, bool active = true)
	{
		Image image = Make(name, parent, typeof(Image)).GetComponent<Image>();
		image.gameObject.SetActive(active);
		return image;
	}

	/// <summary>
	/// Three inactive images named Star; the screen counts only active ones as stars.
	/// </summary>
	static Image[] Stars(Transform parent) => Enumerable.Range(0, 3).Select(i => Image("Star", parent, false)).ToArray();

	static Button Button(string name, Transform parent, Object target = null, string method = null, Text label = null)
	{
		Button button = Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		// Without a target no click listener is added, as for the Faster and list-item buttons.
		if (target)
			button.onClick.AddPersistentListener(target, method);
		// A given text is moved under the button, so Label prints it as the button's label.
		label?.transform.SetParent(button.transform);
		return button;
	}

	/// <summary>A popup prefab: a canvas with its script, a text and buttons; a button with no target calls the popup.</summary>
	static T Popup<T>(string text, params (string label, Object target, string method)[] buttons) where T : CanvasGame
	{
		// The popup is named after its script type and sits at the root, 400 by 200, with its text
		// made before any button.
		T popup = Make(typeof(T).Name, null, typeof(Canvas), typeof(T)).GetComponent<T>();
		Size(popup.gameObject, 400, 200);
		Text(typeof(T).Name + " Text", popup.transform, text);
		foreach ((string label, Object target, string method) in buttons)
			Button(label, popup.transform, target ?? popup, method);
		return popup;
	}

	/// <summary>
	/// Turns a built object into a prefab and returns that prefab's Canvas for the scene's prefab
	/// fields.
	/// </summary>
	static Canvas Asset<T>(T popup) where T : Component => Engine.Prefab(popup).GetComponent<Canvas>();

	static void LoadScene()
	{
		// One root object carries the save, scene-change and sound scripts; the sound script gets
		// two child audio sources.
		GameObject managers = Make("Managers", null, typeof(DontDestroy), typeof(SaveLoadManager), typeof(ChangeScene));
		AudioSource click = Make("Click", managers.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		AudioSource music = Make("Music", managers.transform, typeof(AudioSource)).GetComponent<AudioSource>();
		music.loop = true;
		SoundManager sound = managers.AddComponent<SoundManager>();
		sound.audioSouceButton = click;
		sound.audioSourceMusic = music;
		Make("LoadScene", null, typeof(LoadScene));
	}

	static void HomeScene()
	{
		CanvasBackground background = Make("CanvasBackground", null, typeof(CanvasBackground)).GetComponent<CanvasBackground>();
		background.rectTransform = background.GetComponent<RectTransform>();
		// Home controller and settings panel are children of the SoundButton root, so the screen
		// prints them under it.
		Transform root = Make("SoundButton", null, typeof(SoundButton)).transform;
		HomeController home = Make("HomeController", root, typeof(HomeController)).GetComponent<HomeController>();
		Button("Normal", home.transform, home, "ButtonPlayModeNormal");
		Button("Moving", home.transform, home, "ButtonPlayModeMoving");
		// Named Star like the star images, but as a Button it is not counted as one.
		Button("Star", home.transform, home, "ButtonPlayModeStar");
		PanelSettings settings = Make("PanelSettings", root, typeof(PanelSettings)).GetComponent<PanelSettings>();
		settings.buttonSound = Button("Sound", settings.transform, settings, "ButtonSoundToogled");
		settings.buttonMusic = Button("Music", settings.transform, settings, "ButtonMusicToogled");
		// Sprites are named so the screen's marks show which sound and music state the buttons
		// display.
		settings.spriteSoundOn = new Sprite { name = "sound_on" };
		settings.spriteSoundOff = new Sprite { name = "sound_off" };
		settings.spriteMusicOn = new Sprite { name = "music_on" };
		settings.spriteMusicOff = new Sprite { name = "music_off" };
		Button("Rate", settings.transform, settings, "ButtonRate");
		Button("Leaderboard", settings.transform, settings, "ButtonLeaderboard");
		Button("Shop", settings.transform, settings, "ButtonShop");
		Button("Remove Ads", settings.transform, settings, "ButtonRemoveAds");
	}

	/// <summary>The fields that the package list and the level list share, and Back.</summary>
	static T ListScene<T>(T list, string back) where T : PackageListController
	{
		list.imgBgr = Image("Background", list.transform);
		list.mainPanelRT = Size(Make("MainPanel", list.transform), 900, 1600);
		list.textModeName = Text("Mode", list.mainPanelRT);
		list.textTotalStars = Text("TotalStars", list.mainPanelRT);
		Button("Back", list.mainPanelRT, list, back);
		list.scrollSnap = Make("ScrollSnap", list.mainPanelRT, typeof(HorizontalScrollSnap)).GetComponent<HorizontalScrollSnap>();
		Size(list.scrollSnap.gameObject, 900, 1200);
		list.paginatorPanel = Make("Paginator", list.mainPanelRT, typeof(PaginatorPanel)).GetComponent<PaginatorPanel>();
		// The paginator's dot prefab is a 20 by 20 child of the paginator itself.
		list.paginatorPanel.dotPrefab = Size(Make("Dot", list.paginatorPanel.transform), 20, 20).gameObject;
		return list;
	}

	static void PackageScene()
	{
		PackageListController list = ListScene(Make("PackageListController", null, typeof(PackageListController)).GetComponent<PackageListController>(), "ButtonBackToHome");
		PackagePage page = Make("PackagePage", null, typeof(PackagePage)).GetComponent<PackagePage>();
		page.layoutPanels = Enumerable.Range(0, 5).Select(i => Make("Panel" + i, page.transform)).ToArray();
		page.buttonPackagePrefab = Engine.Prefab(PackageButton(false));
		// The two package button prefabs differ only in which lock parts are shown.
		page.buttonPackageLockedPrefab = Engine.Prefab(PackageButton(true));
		// The locked popup starts with empty text and a Close button wired to its own
		// HidePanelMain.
		page.canvasPackageLocked = Asset(Popup<CanvasPackageLocked>("", ("Close", null, "HidePanelMain")));
		CanvasPackageLocked locked = page.canvasPackageLocked.GetComponent<CanvasPackageLocked>();
		// At this point the only Text under the popup is the one Popup made, since Close has no
		// label, so index 0 is that text.
		locked.textTitle = locked.gameObject.GetComponentsInChildren<Text>()[0];
		locked.textMessage = Text("Message", locked.transform);
		list.pagePrefab = Engine.Prefab(page.gameObject);
	}

	static Button PackageButton(bool locked)
	{
		Button button = Button("PackageButton", null);
		PackageButton package = button.gameObject.AddComponent<PackageButton>();
		package.textName = Text("Name", button.transform);
		package.textStars = Text("Stars", button.transform, "", !locked);
		package.imageFinished = Image("Finished", button.transform, false);
		// Lock image shown only on the locked variant; locked buttons also hide Stars, and
		// Finished starts hidden.
		Image("Lock", button.transform, locked);
		return button;
	}

	static void LevelScene()
	{
		LevelListController list = ListScene(Make("LevelListController", null, typeof(LevelListController)).GetComponent<LevelListController>(), "BackToPackageList");
		list.numItemPerPage = 20;
		list.textPackName = Text("PackName", list.mainPanelRT);
		LevelPage page = Make("LevelPage", null, typeof(LevelPage)).GetComponent<LevelPage>();
		page.buttonLevelPrefab = Engine.Prefab(LevelButton(false));
		page.buttonLevelLockedPrefab = Engine.Prefab(LevelButton(true));
		list.pagePrefab = Engine.Prefab(page.gameObject);
	}

	static Button LevelButton(bool locked)
	{
		Button button = Button("LevelButton", null);
		LevelButton level = button.gameObject.AddComponent<LevelButton>();
		level.textName = Text("Number", button.transform);
		// Three inactive Star images per level button, counted by the screen once made active.
		level.imageStars = Stars(button.transform);
		Image("Lock", button.transform, locked);
		return button;
	}

	static void GameScene()
	{
		Board board = Make("Board", null, typeof(AudioSource), typeof(Board)).GetComponent<Board>();
		board.audioSource = board.GetComponent<AudioSource>();
		// The ball is a child of the board with its own sprite, sound and Ball script.
		board.ball = Make("Ball", board.transform, typeof(SpriteRenderer), typeof(AudioSource), typeof(Ball));
		// Arrow prefab names start with Arrow and the square is HintSquare, which PrintBoard uses
		// to find the hint.
		board.hintArrowLeft = Engine.Prefab(Make("ArrowLeft", null, typeof(SpriteRenderer)));
		board.hintArrowRight = Engine.Prefab(Make("ArrowRight", null, typeof(SpriteRenderer)));
		board.hintArrowUp = Engine.Prefab(Make("ArrowUp", null, typeof(SpriteRenderer)));
		board.hintArrowDown = Engine.Prefab(Make("ArrowDown", null, typeof(SpriteRenderer)));
		board.hintSquarePrefab = Engine.Prefab(Make("HintSquare", null, typeof(SpriteRenderer)));

		GameController game = Make("GameController", null, typeof(GameController)).GetComponent<GameController>();
		game.imgBgr = Image("Background", game.transform);
		game.gameBoardRT = board.GetComponent<RectTransform>();
		Transform panel = game.mainPanelRT = Size(Make("MainPanel", game.transform), 900, 1600);
		game.textPackName = Text("PackName", panel);
		game.textLevelName = Text("LevelName", panel);
		game.textMoveTarget = Text("Target", panel);
		game.textMove = Text("Move", panel, "Move 0");
		game.textBestMove = Text("Best", panel);
		game.imageStars = Stars(panel);
		game.pathCleared = Text("PathCleared", panel, "Path cleared!", false).gameObject;
		Button("Back", panel, game, "ButtonBackToLevelScene");
		Button("Restart", panel, game, "ButtonRestartGameScene");
		Button("Pause", panel, game, "ButtonPause");
		game.textNumHint = Text("HintLabel", panel);
		// The hint count text is parented under Hint, so the button prints with that text as its
		// label.
		Button("Hint", panel, game, "ButtonHint", game.textNumHint);
		game.buttonUndo = Button("Undo", panel, game, "ButtonUndo");
		// Faster has no click listener and starts disabled, so tap ignores it; hold drives it
		// through PointerEvents.
		game.buttonFaster = Button("Faster", panel);
		game.buttonFaster.interactable = false;
		ButtonFaster faster = game.buttonFaster.gameObject.AddComponent<ButtonFaster>();
		PointerEvents pointer = game.buttonFaster.gameObject.AddComponent<PointerEvents>();
		// Listeners run in the order added: on press ButtonFaster.OnPointerDown before
		// ButtonFasterStart, on release OnPointerUp before ButtonFasterStop.
		pointer.down.AddPersistentListener(faster, "OnPointerDown");
		pointer.down.AddPersistentListener(game, "ButtonFasterStart");
		pointer.up.AddPersistentListener(faster, "OnPointerUp");
		pointer.up.AddPersistentListener(game, "ButtonFasterStop");

		// Next, Replay and Levels call the cleared popup's own methods, which pass on to the
		// shared GameController.
		CanvasPopUpLevelClear cleared = Popup<CanvasPopUpLevelClear>("Level cleared!", ("Next", null, "ButtonNext"), ("Replay", null, "ButtonReplay"), ("Levels", null, "ButtonLevels"));
		cleared.imageStars = Stars(cleared.transform);
		cleared.textMoves = Text("Moves", cleared.transform);
		cleared.textTarget = Text("Target", cleared.transform);
		cleared.textBest = Text("Best", cleared.transform);
		cleared.newRecordMark = Text("NewRecord", cleared.transform, "New record!").gameObject;
		game.canvasLevelClearedPrefab = Asset(cleared);
		game.canvasTutorialPrefab = Asset(Popup<CanvasGame>("Slide a tile into the empty cell to join the pipe from the start to the end.", ("OK", null, "HidePanelMain")));
		CanvasPackageComplete complete = Popup<CanvasPackageComplete>("Package completed", ("Continue", null, "ButtonContinue"));
		complete.textMessage = Text("Message", complete.transform);
		game.canvasPackageCompletedPrefab = Asset(complete);
		CanvasGame paused = Popup<CanvasGame>("Paused");
		// Resume first destroys the paused popup through HidePanelMain, then calls the game's
		// ButtonResume.
		Button("Resume", paused.transform, paused, "HidePanelMain").onClick.AddPersistentListener(game, "ButtonResume");
		game.canvasPausedPrefab = Asset(paused);
		// Game over buttons target the game controller, not the popup.
		game.canvasGameOverPrefab = Asset(Popup<CanvasGame>("Game over", ("Replay", game, "RestartGameScene"), ("Levels", game, "BackToLevelScene")));
		game.canvasGoTextPrefab = Asset(Popup<CanvasGame>("Go!"));
		game.canvasLoadingPrefab = Asset(Popup<CanvasGame>("Loading"));

		GameBackground background = Make("GameBackground", null, typeof(GameBackground)).GetComponent<GameBackground>();
		background.cornerTopLeftRT = Size(Make("CornerTopLeft", background.transform), 100, 100);
		background.cornerTopRightRT = Size(Make("CornerTopRight", background.transform), 100, 100);
		background.cornerBottomLeftRT = Size(Make("CornerBottomLeft", background.transform), 100, 100);
		background.cornerBottomRightRT = Size(Make("CornerBottomRight", background.transform), 100, 100);
		background.lineTopRT = Make("LineTop", background.transform).GetComponent<RectTransform>();
		Make("FPSDisplay", null, typeof(FPSDisplay));
	}

	static void ExportLevelScene()
	{
		ExportLevel export = Make("ExportLevel", null, typeof(ExportLevel)).GetComponent<ExportLevel>();
		// Field objects are named Time, Pack, Level and Algo so the type command finds them by
		// name.
		export.fieldTime = Make("Time", export.transform, typeof(InputField)).GetComponent<InputField>();
		export.fieldPack = Make("Pack", export.transform, typeof(InputField)).GetComponent<InputField>();
		export.fieldLevel = Make("Level", export.transform, typeof(InputField)).GetComponent<InputField>();
		export.dropDownAlgo = Make("Algo", export.transform, typeof(Dropdown)).GetComponent<Dropdown>();
		export.textLog = Text("Log", export.transform);
		Button("Run", export.transform, export, "ButtonRun");
	}

	static void PathTestScene()
	{
		PathTest test = Make("PathTest", null, typeof(PathTest)).GetComponent<PathTest>();
		// A chain that turns right, down, right: tiles 6, 3, 5, 3.
		test.pipes = new[] { (6, 0, 0), (3, 100, 0), (5, 100, -100), (3, 200, -100) }.Select(t =>
		{
			// Loads a tile prefab registered by Init, so Init must run before this scene is built.
			GameObject tile = Object.Instantiate((GameObject)Resources.Load("Prefabs/Tile" + t.Item1));
			// Tiles sit 100 apart, one tile width, so neighbours touch edge to edge.
			tile.transform.localPosition = new Vector3(t.Item2, t.Item3);
			PipeCirlce pipe = tile.GetComponent<Tile>().pipe as PipeCirlce;
			pipe.startPoint = pipe.point1;
			return pipe;
		}).ToArray();
		test.testTile = test.pipes[0].transform.parent.gameObject;
		test.character = Make("Character", null, typeof(SpriteRenderer));
	}

	/// <summary>
	/// A tile prefab: 100 x 100, points at the edge midpoints (pointInEdge 0 right, 1 down, 2 left, 3 up,
	/// null where closed) and its pipe between them.
	/// </summary>
	static GameObject Tile(int id)
	{
		// Ids 1 and 2 get TileLine, 11 to 14 TileStart, all others plain Tile; e.g. id 12 is a
		// start tile.
		Type type = id == 1 || id == 2 ? typeof(TileLine) : id >= 11 ? typeof(TileStart) : typeof(Tile);
		GameObject go = Make("Tile" + id, null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(AudioSource), type);
		Size(go, 100, 100);
		go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
		go.GetComponent<Rigidbody2D>().isKinematic = true;
		Tile tile = (Tile)go.GetComponent(type);
		tile.audioSource = go.GetComponent<AudioSource>();
		tile.audioSource.clip = Resources.Load<AudioClip>("Sounds/slide");
		// Four edge slots, indexed by side; a closed side stays null.
		tile.pointInEdge = new Transform[4];
		if (tile is TileStart start)
			start.textCountDown = Text("CountDown", go.transform, "", false);
		// Tile 0 has no pipe and no edge points.
		if (id == 0)
			return go;
		// Ids 3 to 6 are curves with PipeCirlce; every other id from 1 to 14 gets PipeLine.
		bool curve = id >= 3 && id <= 6;
		Pipe pipe = (Pipe)Make("Pipe", go.transform, typeof(SpriteRenderer), curve ? typeof(PipeCirlce) : typeof(PipeLine)).GetComponent(curve ? typeof(PipeCirlce) : typeof(PipeLine));
		tile.pipe = pipe;
		tile.spriteRenderPipe = pipe.GetComponent<SpriteRenderer>();
		Vector3[] edges = { new Vector3(50, 0), new Vector3(0, -50), new Vector3(-50, 0), new Vector3(0, 50) };
		Transform Point(string name, Vector3 at, int edge)
		{
			Transform point = Make(name, pipe.transform).transform;
			point.position = at;
			// Center and Middle pass -1 so they fill no edge slot.
			if (edge >= 0)
				tile.pointInEdge[edge] = point;
			return point;
		}
		if (curve)
		{
			// Turned by 270, 180, 90, 0 degrees for 3 to 6; point1 at 90 and point2 at 180 degrees plus the turn.
			pipe.transform.localRotation = Quaternion.AngleAxis(270 - (id - 3) * 90, Vector3.forward);
			PipeCirlce circle = (PipeCirlce)pipe;
			// The centre is the corner between the two ends, e.g. (50, -50) for id 6.
			circle.center = Point("Center", pipe.transform.rotation * new Vector3(50, -50), -1);
			// Rotated points carry small float errors, so Edge picks the side from the larger
			// component rather than exact values.
			circle.point1 = Point("Point1", pipe.transform.rotation * edges[0], Edge(pipe.transform.rotation * edges[0]));
			circle.point2 = Point("Point2", pipe.transform.rotation * edges[1], Edge(pipe.transform.rotation * edges[1]));
			circle.path = new[] { circle.point1, circle.point2 };
		}
		else if (id <= 2)
		{
			// Id 1 joins up (3) to down (1); id 2 joins left (2) to right (0).
			int a = id == 1 ? 3 : 2, b = id == 1 ? 1 : 0;
			pipe.point1 = Point("Point1", edges[a], a);
			pipe.point2 = Point("Point2", edges[b], b);
		}
		else if (id <= 10)
		{
			// Ids 7 to 10 run from edge id - 7 to the middle, e.g. id 8 from the down edge.
			pipe.point1 = Point("Point1", edges[id - 7], id - 7);
			pipe.point2 = Point("Middle", Vector3.zero, -1);
		}
		else
		{
			// Ids 11 to 14 start at the middle and leave by edge id - 11, e.g. id 12 down; the
			// middle is also startPoint.
			pipe.point1 = pipe.startPoint = Point("Middle", Vector3.zero, -1);
			pipe.point2 = Point("Point2", edges[id - 11], id - 11);
		}
		return go;
	}

	/// <summary>
	/// Maps a vector to the side it mostly points to, e.g. (0, -50) gives 1 and (-50, 0) gives 2.
	/// </summary>
	static int Edge(Vector3 v) => Math.Abs(v.x) > Math.Abs(v.y) ? (v.x > 0 ? 0 : 2) : (v.y < 0 ? 1 : 3);
}
