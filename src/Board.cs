/*
 * Builds a sliding-tile pipe puzzle from a level text file and runs the ball through it. InitBoard
 * sizes the board and calls LoadLevel, which reads the grid rows and hint moves; LoadBoardMatrix
 * then creates one tile object per cell in matrix, indexed [row, column]. Each frame, Update calls
 * UpdateBall, which carries the ball from pipe to pipe, and UpdateTouch, which lets the player
 * slide unlocked tiles into empty neighbouring cells. After every slide, UpdateCurrentTilePosition
 * records the move for undo and traces the pipes for a route to the destination, and a complete
 * route starts the ball. When the start tile carries a countdown, the board switches to Moving
 * mode, where the ball starts slowly after the countdown, and UseHint replays the level's stored
 * moves with arrows.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Puzzle;

public class Board : MonoBehaviour
{
    /// <summary>
    /// Tracks which section of the level file LoadLevel is reading: the grid rows first, then the
    /// move target and hint lines. readStatus starts at Matrix, the default enum value, and is
    /// switched to Hint after the last grid row.
    /// </summary>
    public enum LevelReadStatus
    {
        Matrix,
        Hint
    }

    public GameObject ball;

    /// <summary>
    /// Starts at 4, but LoadLevel replaces it with the number of bracketed cells on each grid row
    /// read. It sets both dimensions of the square matrix and, together with the board size, the
    /// tile size.
    /// </summary>
    int matrixSize = 4;

    /// <summary>
    /// Tile objects indexed [row, column], with row 0 at the top; a null entry is an empty cell a
    /// tile can slide into. UpdateCurrentTilePosition and UndoOneStep move entries so the array
    /// matches where tiles sit.
    /// </summary>
    GameObject[,] matrix;
    /// <summary>
    /// Shared by the ball and drag logic. UpdateBall compares it to endGridPos and steps it to the
    /// next cell, while UpdateCurrentTilePosition sets it to the cell a dragged tile lands in.
    /// </summary>
    GridPos currentGridPos = new GridPos(0, 0);

    /// <summary>
    /// Raw grid rows from the level file, kept so Restart can rebuild the board without rereading
    /// the file.
    /// </summary>
    List<string> matrixData;

    float boardWidth;
    float boardHeight;
    /// <summary>
    /// The board size divided by matrixSize; for example, a 600-unit board with 4 cells per row
    /// gives 150-unit tiles.
    /// </summary>
    float tileWidth;
    float tileHeight;

    /// <summary>
    /// Board-local position of the upper-left corner, with the board centre as origin. Both grid
    /// conversion helpers measure from this point.
    /// </summary>
    Vector3 boardTopLeft;

    /// <summary>
    /// There is one arrow prefab per direction; ShowArrowHint chooses one from how the current hint
    /// move changes row or column.
    /// </summary>
    public GameObject hintArrowLeft;
    public GameObject hintArrowRight;
    public GameObject hintArrowUp;
    public GameObject hintArrowDown;
    public GameObject hintSquarePrefab;

    /// <summary>
    /// hintSquare is created once and then reused, while hintArrow is destroyed and replaced on
    /// every hint step.
    /// </summary>
    GameObject hintSquare;
    GameObject hintArrow;

    RaycastHit hit;

    /// <summary>
    /// The tile picked when the touch began; it is set back to null when the touched object is
    /// locked or not allowed during a hint.
    /// </summary>
    GameObject gameObjectToDrag;

    bool isDragging;

    /// <summary>
    /// initGridPos is the cell the dragged tile started in; nowGridPos is the cell it maps to now,
    /// and it becomes the destination of the move.
    /// </summary>
    GridPos initGridPos;
    GridPos nowGridPos;

    Vector3 startPos;
    Vector3 currentPos;

    /// <summary>
    /// startGridPos and endGridPos are the start and destination tile cells found while building
    /// the grid. predictGridPos is the empty neighbour the drag is heading for, and it is applied
    /// when the touch ends.
    /// </summary>
    GridPos startGridPos;
    GridPos endGridPos;
    GridPos predictGridPos;

    /// <summary>
    /// The offset from the finger to the tile centre at touch start, added back while moving so the
    /// tile keeps the same grab point instead of jumping under the finger.
    /// </summary>
    Vector3 deltaTouch;
    Vector3 initLocalPos;

    /// <summary>
    /// The tile whose pipe the ball is travelling through.
    /// </summary>
    Tile currentTile;

    /// <summary>
    /// continueRunning goes false when the ball reaches the destination or cannot enter the next
    /// tile. didFindPath blocks further drags once a full route exists. startRunningBall lets the
    /// ball move in Moving mode.
    /// </summary>
    bool continueRunning;
    bool didFindPath;
    bool startRunningBall;

    /// <summary>
    /// These are public static, so one value is shared by every Board. StartRunningBall and
    /// UpdateMovingModeSettings switch ballSpeed between these two presets.
    /// </summary>
    public static float ballSpeedStandard = 6.5f;
    public static float ballSpeedSlow = 0.5f;

    public static float ballSpeed;

    /// <summary>
    /// iHintStep is the index in hint of the next move to show. moveTarget, read from the level
    /// file, both limits how many hint lines are read and is shown as the move target.
    /// </summary>
    int iHintStep;
    int moveTarget;

    /// <summary>
    /// The cells of the complete route from the start to the destination, stored by CheckIsHavePath
    /// when it succeeds.
    /// </summary>
    List<GridPos> listPath;
    List<MoveData> hint = new List<MoveData>();

    /// <summary>
    /// Holds one entry per player move, with the latest on top; its Count is the move count shown
    /// and reported on completion.
    /// </summary>
    Stack<MoveData> stackUndo;

    /// <summary>
    /// Seconds left before the ball starts in Moving mode; textStartCountDown is the start tile's
    /// text that shows this value.
    /// </summary>
    int timeCountDown;
    Text textStartCountDown;

    /// <summary>
    /// Restart copies this from GameController; LoadBoardMatrix switches it to Moving when the
    /// start tile has a third value.
    /// </summary>
    Constant.GameMode myGameMode;

	// Sound effect
	public AudioSource audioSource;
	LevelReadStatus readStatus;

    /// <summary>
    /// Set by UseHint. While it is true, the countdown does not advance, the Go text is skipped,
    /// and each completed move shows the next hint.
    /// </summary>
    bool isRunningHint;
    /// <summary>
    /// The hint move currently shown. While it is set, only its from tile can be picked, and only
    /// toward its to cell.
    /// </summary>
    MoveData fromMoveData;

    /// <summary>
    /// On the first call matrixData is still null, so Restart only resets flags and creates the
    /// undo stack; the grid itself comes from InitBoard.
    /// </summary>
    void Start()
    {
        Restart();
    }

    /// <summary>
    /// Sets symmetric offsets of half boardSize around the anchors, then reads back the resulting
    /// rect size. This must run before LoadLevel, because the tile size is derived from boardWidth
    /// and boardHeight.
    /// </summary>
    public void InitBoard(float boardSize)
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.offsetMax = new Vector2(boardSize / 2, boardSize / 2);
        rt.offsetMin = new Vector2(-boardSize / 2, -boardSize / 2);

        boardWidth = rt.rect.size.x;
        boardHeight = rt.rect.size.y;

        boardTopLeft = new Vector3(-boardWidth / 2, boardHeight / 2);

        LoadLevel();
    }

    void LoadLevel()
    {
        matrixData = new List<string>();

        // The asset path is Levels/<mode name>/<package name>/<level file name>. If no TextAsset
        // loads there, the as-cast gives null and reading txt.text throws.
        TextAsset txt = Resources.Load("Levels/" + GameController.gameModeName + "/" + GameController.currentPackage.name + "/"
            + GameController.currentLevel.fileName) as TextAsset;
        string dataText = txt.text;

        using (StringReader reader = new StringReader(dataText))
        {
            string line;
            int lineIndex = 0;
            while ((line = reader.ReadLine()) != null)
            {
                if (readStatus == LevelReadStatus.Matrix)
                {
                    // Matches each bracketed group that contains no nested brackets, with optional
                    // whitespace around it. For example, the row "(3,0) (-1,0) (11,1,5) (8,0)"
                    // gives 4 matches, so matrixSize becomes 4.
                    Regex regex = new Regex("\\s?\\(([^\\(\\)]+)\\)\\s?");
                    MatchCollection mc = regex.Matches(line);

                    // Every grid row with matches recomputes matrixSize and the tile size from its
                    // own cell count, so the last row read decides them.
                    if (mc.Count > 0)
                    {
                        matrixSize = mc.Count;
                        tileWidth = boardWidth / matrixSize;
                        tileHeight = boardHeight / matrixSize;
                    }

                    // Add matrix data
                    if (lineIndex < matrixSize)
                        matrixData.Add(line);

                    // Change read status to hint
                    if (lineIndex == matrixSize - 1)
                    {
                        // After row matrixSize - 1, the rest of the file is hint data. Setting
                        // lineIndex to -1 lets the increment at the end of the loop make the next
                        // line index 0.
                        readStatus = LevelReadStatus.Hint;
                        lineIndex = -1;
                    }
                }
                else if (readStatus == LevelReadStatus.Hint)
                {
                    // The first line of the hint section is the move target, and it also sets how
                    // many following lines are read as hints.
                    if (lineIndex == 0)
                    {
                        moveTarget = int.Parse(line);
                        GameController.sharedGameController.UpdateTextMoveTarget(moveTarget);
                    }
                    else if (lineIndex < moveTarget + 1)
                    {
                        bool isShortHint = line[0] != '(';
                        MoveData hintData = isShortHint ? GetHintDataShort(line) : GetHintDataNormal(line);
                        if (hintData != null)
                        {
                            hint.Add(hintData);
                        }
                    }
                }

                lineIndex++;
            }
        }

        // The grid is only built after the whole file is read, because matrixSize and the tile
        // size come from the rows.
        LoadBoardMatrix(matrixData);
    }

    /// <summary>
    /// The first bracketed group becomes from and each later group overwrites to. A third number in
    /// any group sets waitBall, where 1 means true. For example, "(2,1,1) (2,2)" gives from (2,1),
    /// to (2,2), waitBall true. It returns null when no group matches.
    /// </summary>
    MoveData GetHintDataNormal(string line)
    {
        MoveData hintData = null;

        Regex regex = new Regex("\\s?\\(([^\\(\\)]+)\\)\\s?");
        MatchCollection mc = regex.Matches(line);

        if (mc.Count > 0)
        {
            hintData = new MoveData();
            int caseIndex = 0; // case first couple, second couple
            foreach (Match ma in mc)
            {
                CaptureCollection cc = ma.Captures;
                string s = cc[0].Value;
                s = s.Replace("(", string.Empty).Replace(")", string.Empty);
                string[] tmp = s.Split(',');
                if (caseIndex == 0)
                {
                    hintData.from = new GridPos(int.Parse(tmp[0]), int.Parse(tmp[1]));
                }
                else
                {
                    hintData.to = new GridPos(int.Parse(tmp[0]), int.Parse(tmp[1]));
                }

                // check if there are a wait ball option
                if (tmp.Length > 2)
                {
                    int waitBall = int.Parse(tmp[2]);
                    hintData.waitBall = waitBall == 1 ? true : false;
                }

                caseIndex++;
            }
        }

        return hintData;
    }

    /// <summary>
    /// Each space-separated token holds a single-digit row and column, then an optional wait digit.
    /// For example, "211 22" gives from (2,1) with waitBall true and to (2,2). Rows or columns
    /// above 9 cannot be written in this form.
    /// </summary>
    MoveData GetHintDataShort(string line)
    {
        MoveData hintData = null;

        string[] tmpArrs = line.Split(' ');
        if (tmpArrs.Length > 0)
        {
            hintData = new MoveData();

            for (int i = 0; i < tmpArrs.Length; i++)
            {
                string s = tmpArrs[i];
                if (i == 0)
                {
                    hintData.from = new GridPos(int.Parse(s.Substring(0, 1)), int.Parse(s.Substring(1, 1)));
                }
                else
                {
                    hintData.to = new GridPos(int.Parse(s.Substring(0, 1)), int.Parse(s.Substring(1, 1)));
                }

                // check if there are a wait ball option
                if (s.Length > 2)
                {
                    int waitBall = int.Parse(s.Substring(2, 1));
                    hintData.waitBall = waitBall == 1 ? true : false;
                }
            }
        }

        return hintData;
    }

    /// <summary>
    /// Destroys any tiles from an earlier build, then creates tiles from each row's bracketed cells
    /// of the form (id,lock[,seconds]). leftX and topY walk across and down one tile at a time, so
    /// each tile lands centred in its cell.
    /// </summary>
    void LoadBoardMatrix(List<string> matrixData)
    {
        if (matrix != null)
        {
            for (int i = 0; i < matrix.GetLength(0); i++)
            {
                for (int j = 0; j < matrix.GetLength(1); j++)
                {
                    if (matrix[i, j] != null)
                    {
                        Destroy(matrix[i, j]);
                        matrix[i, j] = null;
                    }
                }
            }
        }

        // Rows beyond matrixData.Count and cells with a negative id stay null, which means empty.
        matrix = new GameObject[matrixSize, matrixSize];

        // Each tile overwrites scaleRatio, so the ball later gets the ratio of the last tile
        // created, or 1 if the grid has no tiles.
        float scaleRatio = 1;
        float topY = boardHeight / 2;

        for (int r = 0; r < matrixData.Count; r++)
        {
            float leftX = -boardWidth / 2;

            Regex regex = new Regex("\\s?\\(([^\\(\\)]+)\\)\\s?");
            MatchCollection mc = regex.Matches(matrixData[r]);

            if (mc.Count > 0)
            {
                int caseR = 0;
                foreach (Match ma in mc)
                {
                    CaptureCollection cc = ma.Captures;
                    string s = cc[0].Value;
                    s = s.Replace("(", string.Empty).Replace(")", string.Empty);
                    string[] tmp = s.Split(',');

                    // A negative id creates no tile, but the column counter and leftX still
                    // advance, leaving a gap in the grid.
                    int tileID = int.Parse(tmp[0]);

                    Puzzle.Node node = new Puzzle.Node(tileID, false);

                    if (tileID >= 0)
                    {
                        // The prefab name is Tile followed by the id; if no prefab exists for an
                        // id, t is null and the next line throws.
                        GameObject t = Resources.Load<GameObject>("Prefabs/Tile" + tileID);

                        RectTransform rt = t.GetComponent<RectTransform>();

                        // Scales the prefab so its width matches the cell; for example, a 100-unit
                        // prefab in a 150-unit cell gets a ratio of 1.5.
                        scaleRatio = tileWidth * 1 / rt.rect.size.x;

                        GameObject tile = Instantiate(t);

                        Tile tileScript = tile.GetComponent<Tile>();
                        // The second value is the lock flag, where only 1 locks. Locked tiles are
                        // refused when a drag starts in UpdateTouch.
                        int lockValue = int.Parse(tmp[1]);
                        node.isLocked = lockValue == 1;
                        tileScript.isLocked = lockValue == 1;

                        // Locked tiles get the blue look
                        if (lockValue == 1 && !CheckIsDestinationTile(tileID) && !CheckIsStartTile(tileID))
                        {
                            // Locked tiles other than start and destination tiles get the blue
                            // wood sprite. Ids 1 and 2 get the straight blue pipe sprite, and
                            // every other id gets the curved one.
                            Sprite woodSprite = Resources.Load<Sprite>("Sprites/wood_blue");
                            tile.GetComponent<SpriteRenderer>().sprite = woodSprite;
                            if (tileScript.pipe != null)
                            {
                                string pipeSpritePath = (tileID == 1 || tileID == 2) ? "Sprites/pipe_blue_line" : "Sprites/pipe_blue_circle";
                                tileScript.spriteRenderPipe.sprite = Resources.Load<Sprite>(pipeSpritePath);
                            }
                        }

                        tile.transform.SetParent(transform);

                        // Centre of the cell: with 150-unit tiles on a 600-unit board, the first
                        // column sits at x = -300 + 75 = -225.
                        tile.transform.localPosition = new Vector3(leftX + tileWidth / 2, topY - tileHeight / 2);
                        tile.transform.localScale = Vector3.one * scaleRatio;
                        
                        if (CheckIsStartTile(tileID))
                        {
                            // A start tile with a third value switches the board to Moving mode,
                            // using that value as the countdown in seconds.
                            startGridPos = new GridPos(r, caseR);
                            if (tmp.Length >= 3) // Moving mode enable
                            {
                                int timeToStart = int.Parse(tmp[2]);
                                Debug.Log(timeToStart.ToString());

                                UpdateMovingModeSettings(timeToStart, tile);
                            }
                        }
                        else if (CheckIsDestinationTile(tileID))
                        {
                            endGridPos = new GridPos(r, caseR);
                        }
                            
                        matrix[r, caseR] = tile;
                    }

                    caseR++;
                    leftX += tileWidth;
                }
            }

            topY -= tileHeight;
        }

        // This needs a start tile in the grid: the ball is placed at that tile's pipe start point,
        // and its cell becomes both the ball's cell and the last drag cell.
        currentGridPos = startGridPos;
        nowGridPos = startGridPos;

        currentTile = matrix[currentGridPos.r, currentGridPos.c].GetComponent<Tile>();
        ball.transform.localScale = Vector3.one * scaleRatio;
        ball.transform.position = currentTile.pipe.startPoint.position;

        // The ball's effect runs while it waits; StartRunningBall stops it and StopRunningBall
        // starts it again.
        ball.GetComponent<Ball>().StartEffect();

        currentTile.UpdatePipeStart();

        // This only allows movement; UpdateBall still waits for didFindPath in Normal mode or
        // startRunningBall in Moving mode.
        continueRunning = true;
    }

    /// <summary>
    /// Ids 11 to 14 count as start tiles, and ids 7 to 10 count as destination tiles in the next
    /// check.
    /// </summary>
    bool CheckIsStartTile(int tileID)
    {
        return (tileID >= 11 && tileID <= 14);
    }

    bool CheckIsDestinationTile(int tileID)
    {
        return (tileID >= 7 && tileID <= 10);
    }

    /// <summary>
    /// Switches to Moving mode: the ball speed becomes slow, undo is disabled, the faster button is
    /// enabled, and the countdown shows on the start tile. Outside a hint run, the Go text slides
    /// in and out, and its onComplete callback DidHideGoText starts the countdown. During a hint
    /// run nothing in this method starts the countdown.
    /// </summary>
    void UpdateMovingModeSettings(int timeCount, GameObject tileStart)
    {
        timeCountDown = timeCount;
        myGameMode = Constant.GameMode.Moving;
        ballSpeed = ballSpeedSlow;

        GameController.sharedGameController.buttonUndo.interactable = false;
        GameController.sharedGameController.buttonFaster.interactable = true;

        TileStart tileStartScript = tileStart.GetComponent<TileStart>();
        tileStartScript.textCountDown.text = timeCount.ToString();
        tileStartScript.textCountDown.gameObject.SetActive(true);
        textStartCountDown = tileStartScript.textCountDown;

        if (!isRunningHint)
        {
            // Show Text [go!]
            float scaleMul = 100;
            Canvas textGoCanvas = Instantiate(GameController.sharedGameController.canvasGoTextPrefab);
            RectTransform rt = textGoCanvas.GetComponent<RectTransform>();
            
            Bounds ob = Utilities.OrthographicBounds();
            // The start point lies off the left edge: half the visible width plus half the canvas
            // width scaled down by scaleMul, so the text begins out of view.
            Vector3 pos = new Vector3(-(ob.size.x + rt.rect.width / scaleMul) / 2, 0);
            textGoCanvas.transform.position = pos;
            // The text moves to the centre over 0.3 s after 0.5 s, then back out starting at 1.3
            // s. When the second move finishes, iTween calls DidHideGoText on this object.
            iTween.MoveTo(textGoCanvas.gameObject, iTween.Hash("position", Vector3.zero, "time", 0.3f, "delay", 0.5f, "easeType", iTween.EaseType.easeOutBack));
            iTween.MoveTo(textGoCanvas.gameObject, iTween.Hash("position", pos, "time", 0.3f, "delay", 1.3f, "onComplete", "DidHideGoText", "onCompleteTarget", this.gameObject,
                "easeType", iTween.EaseType.easeInBack));
        }
    }

    /// <summary>
    /// Calls UpdateTimeCountDown after 1 second and then every second, until StartRunningBall
    /// cancels it.
    /// </summary>
    void StartCountDown()
    {
        InvokeRepeating("UpdateTimeCountDown", 1, 1);
    }

     void DidHideGoText()
    {
        StartCountDown();
    }

    /// <summary>
    /// While a hint runs, each tick returns without counting. Otherwise a countdown of 3 shows 2,
    /// 1, 0, and on reaching 0 the ball starts at slow speed.
    /// </summary>
    void UpdateTimeCountDown()
    {
        if (isRunningHint)
        {
            return;
        }

        timeCountDown--;
        textStartCountDown.text = timeCountDown.ToString();
        if (timeCountDown == 0)
        {
            StartRunningBall(ballSpeedSlow);
        }
    }

    /// <summary>
    /// Follows the pipes from the given cell's start point, asking each tile for the offset of the
    /// next cell and the edge the route enters by. The walk stops when there is no exit, the cell
    /// is off the board or empty, or the next tile has no opening on that edge. Reaching endGridPos
    /// stores the route, knocks away the other tiles, tells the controller and returns true.
    /// </summary>
    bool CheckIsHavePath(GridPos checkGridPos)
    {
        GridPos tmp = checkGridPos;

        Tile tileTmp = matrix[tmp.r, tmp.c].GetComponent<Tile>();
        Transform nextPoint = tileTmp.pipe.startPoint;

        List<GridPos> listPathTemp = new List<GridPos>();
        listPathTemp.Add(tmp);

        while (true)
        {
            GridPos nextTileGridPos;
            Tile.Edge edgeIn;
            tileTmp.GetNextTileInfoFromStartPoint(nextPoint, out nextTileGridPos, out edgeIn);
            if (edgeIn == Tile.Edge.None)
                break;

            // The offset is relative; for example, at (1,2) an offset of (0,1) leads to (1,3).
            tmp = new GridPos(tmp.r + nextTileGridPos.r, tmp.c + nextTileGridPos.c);

            if (!GridPosValid(tmp))
                break;

            GameObject temp = matrix[tmp.r, tmp.c];

            if (temp == null)
                break;

            tileTmp = temp.GetComponent<Tile>();
            // pointInEdge is indexed by the entry edge, and null means the next tile has no
            // opening there.
            nextPoint = tileTmp.pointInEdge[(int)edgeIn];
            if (nextPoint == null)
                break;

            listPathTemp.Add(tmp);

            // Find the end grid pos
            if (tmp.r == endGridPos.r && tmp.c == endGridPos.c)
            {
                listPath = listPathTemp;
                RemoveTileNotUseEffect();

                GameController.sharedGameController.DidFindPathCleared();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Plays the clear sound, then every occupied cell that is not in listPath has its collider
    /// removed, so it cannot be touched, and its body handed to physics.
    /// </summary>
    void RemoveTileNotUseEffect()
    {
		if (SoundManager.IsSoundOn())
		{
			audioSource.Play ();
		}

        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                // Remove tile not in path
                bool IsInPath = false;
                foreach (GridPos pos in listPath)
                {
                    if (pos.r == i && pos.c == j)
                    {
                        IsInPath = true;
                        break;
                    }
                }

                if (!IsInPath)
                {
                    GameObject temp = matrix[i, j];
                    if (temp)
                    {
                        temp.GetComponent<Tile>().UpdateSortingToRemovedTile();

                        BoxCollider2D bc = temp.GetComponent<BoxCollider2D>();
                        Destroy(bc);

                        Rigidbody2D rigid2D = temp.GetComponent<Rigidbody2D>();
                        // Turning off kinematic lets physics move the tile. The force and torque
                        // use Random.Range(0, 2) * 2 - 1; the integer Range excludes its maximum,
                        // so this gives 0 or 1, mapped to -1 or +1 for a random left or right
                        // direction.
                        rigid2D.isKinematic = false;

                        // Add Force
                        // Random ByRange
                        rigid2D.AddForce(new Vector2((Random.Range(0, 2) * 2 - 1) * Random.Range(30, 30), Random.Range(0, 400)));
                        rigid2D.AddTorque((Random.Range(0, 2) * 2 - 1) * Random.Range(180.0f, 250.0f));
                    }
                }
            }
        }
    }

    // Do something when ball run
    public void StartRunningBall(float speed)
    {
		// Sets the speed, hides the countdown and hint markers, stops the countdown timer and
		// stops the idle effect. The running sound uses pitch 1.3 at standard speed and 1
		// otherwise.
		if (SoundManager.IsSoundOn())
		{
            ball.GetComponent<AudioSource>().pitch = (speed == ballSpeedStandard) ? 1.3f : 1f;
            ball.GetComponent<AudioSource>().Play ();
		}

        // This flag is what lets UpdateBall move the ball in Moving mode; Normal mode also needs
        // didFindPath.
        startRunningBall = true;
        ballSpeed = speed;

        if (textStartCountDown)
        {
            textStartCountDown.gameObject.SetActive(false);
        }

        // hintSquare and hintArrow are both created by ShowArrowHint, so when the arrow exists the
        // square does too.
        if (hintArrow)
        {
            hintArrow.gameObject.SetActive(false);
            hintSquare.gameObject.SetActive(false);
        }

        // Cancelling the repeating tick keeps the countdown from calling StartRunningBall again
        // after the ball has started.
        CancelInvoke("UpdateTimeCountDown");

        ball.GetComponent<Ball>().StopEffect();
    }

    /// <summary>
    /// Pauses the ball in place; the hint flow uses this to wait halfway through a tile until the
    /// hinted move is made.
    /// </summary>
    public void StopRunningBall()
    {
        if (SoundManager.IsSoundOn())
        {
            ball.GetComponent<AudioSource>().Stop();
        }

        startRunningBall = false;
        ball.GetComponent<Ball>().StartEffect();
    }

    public void BallExploded()
    {

    }

    /// <summary>
    /// Does nothing while the game is over or paused. The ball is moved before touches are handled.
    /// </summary>
    void Update()
    {
        if (GameController.gameStatus == GameController.GameStatus.GameOver
            || GameController.gameStatus == GameController.GameStatus.Paused)
        {
            return;
        }

        UpdateBall();
        UpdateTouch();
    }

    /// <summary>
    /// In Normal mode the ball moves only after a full route is found; in Moving mode it moves once
    /// started, even before a route exists. When continueRunning is false, the running sound is
    /// stopped on every frame.
    /// </summary>
    void UpdateBall()
    {
        if (myGameMode == Constant.GameMode.Normal && didFindPath == false)
        {
            return;
        }

        if (myGameMode == Constant.GameMode.Moving && !startRunningBall)
        {
            return;
        }

        if (!continueRunning)
        {
            if (SoundManager.IsSoundOn())
            {
                ball.GetComponent<AudioSource>().Stop();
            }
            return;
        }

        if (currentTile)
        {
            Pipe currentPipe = currentTile.pipe.GetComponent<Pipe>();
            bool isEnd = false;

            // Reparents the ball under the tile it is travelling through; the check means this
            // happens once per tile, not on every frame.
            if (ball.transform.parent != currentTile.transform)
            {
                ball.transform.SetParent(currentTile.transform);
            }

            // The pipe advances the ball by this frame's time and sets isEnd once the ball reaches
            // the end of the pipe.
            ball.transform.position = currentPipe.UpdateBallPosition(Time.deltaTime, ref isEnd);

            // If the current hint wants the ball to wait, the ball pauses halfway through the
            // hint's from tile and the arrow for that move appears.
            if (isRunningHint && fromMoveData != null && fromMoveData.waitBall && currentPipe.IsHalfWay()
                && fromMoveData.from.EqualsTo(currentGridPos))
            {
                StopRunningBall();
                ShowArrowHint();
            }

            if (isEnd)
            {
                // At the destination, the move count and target are reported, and continueRunning
                // is cleared so the ball stops.
                if (currentGridPos.r == endGridPos.r && currentGridPos.c == endGridPos.c)
                {
                    // Find the end grid pos
                    GameController.sharedGameController.UpdateCurrentLevelData(stackUndo.Count, moveTarget);
                    continueRunning = false;
                }
                else
                {
                    GridPos nextTileGridPos;
                    Tile.Edge edgeIn;

                    // The relative offset is applied to the cell taken from the tile's own local
                    // position, so the result matches where that tile sits even if it was dragged
                    // since the ball entered.
                    currentTile.GetNextTileInfo(out nextTileGridPos, out edgeIn);

                    currentGridPos = GridPosFromLocalPos(currentTile.transform.localPosition);
                    currentGridPos.r += nextTileGridPos.r;
                    currentGridPos.c += nextTileGridPos.c;

                    // The status defaults to game over, and it stays that way unless the next cell
                    // exists, holds a tile, and that tile accepts the entry edge.
                    GameController.GameStatus gameStatus = GameController.GameStatus.GameOver;

                    if (GridPosValid(currentGridPos) && matrix[currentGridPos.r, currentGridPos.c])
                    {
                        currentTile = matrix[currentGridPos.r, currentGridPos.c].GetComponent<Tile>();
                        continueRunning = currentTile.SetStartEdge(edgeIn);

                        if (continueRunning)
                        {
                            gameStatus = GameController.GameStatus.Playing;
                            // Calling Update again moves the ball into the new tile within the
                            // same frame, and it also runs UpdateTouch a second time.
                            Update();
                        }
                    }

                    GameController.gameStatus = gameStatus;

                    if (GameController.gameStatus == GameController.GameStatus.GameOver)
                    {
                        if (SoundManager.IsSoundOn())
                        {
                            ball.GetComponent<AudioSource>().Stop();
                        }

                        // The game-over effect loads the particle prefab at the ball's position,
                        // hides the ball, and asks the controller to run GameOver after 0.5 s.
                        ParticleSystem explosion = Resources.Load<ParticleSystem>("Prefabs/Particle System Use Hat");
                        ParticleSystem p = Instantiate(explosion);
                        p.transform.position = ball.transform.position;

                        ball.gameObject.SetActive(false);
                        GameController.sharedGameController.Invoke("GameOver", 0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles one-finger drags. Began picks an unlocked tile, Moved slides it along one axis
    /// toward an empty neighbour, and Ended commits the move or snaps the tile back.
    /// </summary>
    void UpdateTouch()
    {
        // If find the path already, don't allow user to move tile
        if (didFindPath)
            return;

        // Don't detect if multiple touch
        if (Input.touches.Length > 1)
            return;

        foreach (Touch touch in Input.touches)
        {
            Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
            touchPos.z = 0;

            MoveData mDataFrom = fromMoveData;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // A raycast with a zero direction returns the collider under the touch point.
                    RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
                    if (hit.collider != null)
                    {
                        gameObjectToDrag = hit.collider.gameObject;
                        startPos = gameObjectToDrag.transform.localPosition;

                        bool IsCanTouch = true;
                        // This local hides the startGridPos field, which still holds the start
                        // tile cell used by CheckIsHavePath.
                        GridPos startGridPos = GridPosFromWorldPos(startPos);

                        // If run a path with a from move data
                        if (mDataFrom != null)
                        {
                            // During a hint, only the tile at the hint's from cell can be picked.
                            IsCanTouch = (startGridPos.r == mDataFrom.from.r && startGridPos.c == mDataFrom.from.c);
                        }

                        Tile tile = gameObjectToDrag.GetComponent<Tile>();
                        if (tile && !tile.isLocked && IsCanTouch)
                        {
                            isDragging = true;

                            Vector3 touchPosInWorldSpace = transform.InverseTransformPoint(touchPos);
                            // For example, with the tile at (150, 0) and the finger at (170, 10),
                            // deltaTouch is (-20, -10), so adding it to later finger positions
                            // keeps the same grab point.
                            deltaTouch = startPos - touchPosInWorldSpace;

                            initGridPos = startGridPos;
                            // Centre of the starting cell, used to hold the other axis fixed while
                            // sliding.
                            initLocalPos = LocalPosFromGridPos(initGridPos);
                        }
                        else
                        {
                            gameObjectToDrag = null;
                        }
                    }

                    break;
                case TouchPhase.Moved:
                    if (isDragging)
                    {
                        currentPos = transform.InverseTransformPoint(touchPos);
                        currentPos = currentPos + deltaTouch;

                        // Check is allow move horizontal or vertical
                        Vector3 delta = currentPos - startPos;
                        // A direction needs at least 20% of tileWidth along its larger axis; with
                        // 150-unit tiles, that is 30 units. Horizontal wins only when the x
                        // distance is strictly larger, so a tie goes to vertical.
                        GridPos tmp = null;

                        // Horizontal
                        if (Mathf.Abs(delta.x) >= tileWidth * 0.2f && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                        {
                            int r_temp = initGridPos.r;
                            int c_temp = initGridPos.c + (delta.x < 0 ? -1 : 1);
                            tmp = new GridPos(r_temp, c_temp);
                        }
                        else if (Mathf.Abs(delta.y) >= tileWidth * 0.2f && Mathf.Abs(delta.y) >= Mathf.Abs(delta.x))
                        {
                            // Board y increases upward while row indices increase downward, so
                            // dragging up (delta.y > 0) targets row - 1.
                            int r_temp = initGridPos.r + (delta.y > 0 ? -1 : 1);
                            int c_temp = initGridPos.c;
                            tmp = new GridPos(r_temp, c_temp);
                        }

                        // There are a targe data
                        // Check valid move to target point
                        // Cancel if not equal target
                        if (tmp != null && mDataFrom != null)
                        {
                            // During a hint, any direction other than the hint's to cell is
                            // dropped, so the tile does not follow.
                            if (!(tmp.r == mDataFrom.to.r && tmp.c == mDataFrom.to.c))
                            {
                                tmp = null;
                            }
                        }

                        // The tile only follows the finger toward an on-board empty cell;
                        // otherwise it stays where it was.
                        if (GridPosValid(tmp) && matrix[tmp.r, tmp.c] == null)
                        {
                            predictGridPos = tmp;

                            // Fixes the other axis to the starting centre so the tile slides in a
                            // straight line.
                            if (predictGridPos.r != initGridPos.r)
                            {
                                currentPos.x = initLocalPos.x;
                            }
                            else
                            {
                                currentPos.y = initLocalPos.y;
                            }

                            // A Manhattan distance of 1 means the tile's centre has crossed into
                            // the neighbour, so the move is committed at once. A distance of 0
                            // means it is still in its own cell, so it tracks the finger. With
                            // 150-unit tiles, a tile centred at x = -225 reaches column 1 once its
                            // centre passes x = -150.
                            nowGridPos = GridPosFromLocalPos(currentPos);

                            if (GridPosValid(nowGridPos))
                            {
                                int deltaR = Mathf.Abs(nowGridPos.r - initGridPos.r);
                                int deltaC = Mathf.Abs(nowGridPos.c - initGridPos.c);

                                int mDistance = deltaR + deltaC;

                                if (mDistance == 1)
                                {
                                    // Check if collide other tile
                                    GameObject nextTile = matrix[nowGridPos.r, nowGridPos.c];

                                    if (nextTile == null)
                                    {
                                        predictGridPos = null;

                                        // Ending the drag here means the rest of this touch is
                                        // ignored.
                                        isDragging = false;
                                        UpdateCurrentTilePosition();
                                    }
                                }
                                else if (mDistance == 0)
                                {
                                    gameObjectToDrag.transform.localPosition = currentPos;
                                }
                            }
                        }
                    }
                    break;
                case TouchPhase.Ended:
                    if (isDragging)
                    {
                        // On release, a pending neighbour commits the move; otherwise the tile
                        // returns to the centre of its starting cell.
                        if (predictGridPos != null)
                        {
                            nowGridPos = predictGridPos;
                            UpdateCurrentTilePosition();
                        }
                        else //Move to old position
                        {
                            nowGridPos = initGridPos;
                            gameObjectToDrag.transform.localPosition = LocalPosFromGridPos(nowGridPos);
                        }
                    }

                    // Cleared on every touch end, even when no drag was active.
                    predictGridPos = null;
                    isDragging = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Snaps the dragged tile to nowGridPos, records the move for undo, updates matrix and checks
    /// for a route. Normal mode traces from the start tile; Moving mode traces from the tile the
    /// ball is in, so a found route starts from the ball. It then refreshes the move count and,
    /// during a hint, shows the next hint.
    /// </summary>
    public void UpdateCurrentTilePosition()
    {
        gameObjectToDrag.transform.localPosition = LocalPosFromGridPos(nowGridPos);
        currentGridPos = nowGridPos;

        // Push the movedata to stack
        MoveData moveData = new MoveData();
        // UndoOneStep reverses this move by moving whatever sits at to back to from.
        moveData.from = initGridPos;
        moveData.to = nowGridPos;
        stackUndo.Push(moveData);

        // Convert matrix data
        matrix[initGridPos.r, initGridPos.c] = null;
        // matrix must be updated before the path check below, because CheckIsHavePath reads the
        // new layout from it.
        matrix[nowGridPos.r, nowGridPos.c] = gameObjectToDrag;

		if (SoundManager.IsSoundOn())
		{
			gameObjectToDrag.GetComponent<Tile>().audioSource.Play ();
		}

        if (myGameMode == Constant.GameMode.Normal)
        {
            didFindPath = CheckIsHavePath(startGridPos);
            if (didFindPath)
            {
                // After a route is found, all buttons are disabled and the ball runs at standard
                // speed.
                GameController.sharedGameController.disableAllButtons = true;
                StartRunningBall(ballSpeedStandard);
            }
        }
        else if (myGameMode == Constant.GameMode.Moving) // Moving
        {
            // Get current tile position
            GridPos curPos = GridPosFromLocalPos(currentTile.transform.localPosition);
            didFindPath = CheckIsHavePath(curPos);

            if (didFindPath)
            {
                GameController.sharedGameController.disableAllButtons = true;
                StartRunningBall(ballSpeedStandard);
            }
        }

        // Update Move Count Text
        GameController.sharedGameController.UpdateTextMove(stackUndo.Count);

        // Hint effect
        if (isRunningHint)
        {
            ShowHintEffect();
        }
    }

    GridPos GridPosFromWorldPos(Vector3 worldPos)
    {
        Vector3 localPos = transform.InverseTransformPoint(worldPos);
        return GridPosFromLocalPos(localPos);
    }

    /// <summary>
    /// For example, on a 600-unit board with 150-unit tiles, the local point (-100, 200) is (200,
    /// -100) from the top left, giving c = floor(200/150) = 1 and r = floor(100/150) = 0. Points
    /// off the board give out-of-range indices, which GridPosValid rejects.
    /// </summary>
    GridPos GridPosFromLocalPos(Vector3 localPos)
    {
        Vector3 deltaWithTopLeft = localPos - boardTopLeft;
        int c = Mathf.FloorToInt(deltaWithTopLeft.x / tileWidth);
        int r = Mathf.FloorToInt(-deltaWithTopLeft.y / tileHeight);

        return new GridPos(r, c);
    }

    /// <summary>
    /// Linear search of matrix for the given object; returns null when it is not found.
    /// </summary>
    GridPos GetTileGridPosByMatrix(GameObject tile)
    {
        for (int i = 0; i < matrix.GetLength(0); i++)
        {
            for (int j = 0; j < matrix.GetLength(1); j++)
            {
                if (tile == matrix[i, j])
                {
                    return new GridPos(i, j);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the cell centre; on the same board, (0,1) gives (-300 + 1.5 * 150, 300 - 0.5 * 150)
    /// = (-75, 225).
    /// </summary>
    Vector3 LocalPosFromGridPos(GridPos gridPos)
    {
        return new Vector3(boardTopLeft.x + (gridPos.c + 0.5f) * tileWidth, boardTopLeft.y - (gridPos.r + 0.5f) * tileHeight);
    }

    /// <summary>
    /// A null position counts as invalid, so callers can pass a target that was never set.
    /// </summary>
    bool GridPosValid(GridPos gridPos)
    {
        if (gridPos == null)
        {
            return false;
        }
        return gridPos.r >= 0 && gridPos.c >= 0 && gridPos.r < matrix.GetLength(0) && gridPos.c < matrix.GetLength(1);
    }

    /// <summary>
    /// Pops the latest move and puts the tile at its to cell back at its from cell in matrix right
    /// away, then animates the object over 0.2 s. The move count text is refreshed even when the
    /// stack was empty.
    /// </summary>
    public void UndoOneStep()
    {
        if (stackUndo.Count > 0)
        {
            // Get the MoveData
            MoveData retData = stackUndo.Pop();

            // Undo
            GameObject goFrom = matrix[retData.to.r, retData.to.c];
            if (goFrom)
            {
                matrix[retData.to.r, retData.to.c] = null;
                matrix[retData.from.r, retData.from.c] = goFrom;

                iTween.MoveTo(goFrom, iTween.Hash("position", transform.InverseTransformPoint(LocalPosFromGridPos(retData.from)), "time", 0.2f));
            }
        }

        // Update Move Count Text
        GameController.sharedGameController.UpdateTextMove(stackUndo.Count);
    }

    /// <summary>
    /// Resets hint progress and ball state, rebuilds the grid from the cached rows when they exist,
    /// and empties the undo stack.
    /// </summary>
    void Restart()
    {
        // Hints
        iHintStep = 0;

        continueRunning = false;

        didFindPath = false;

        startRunningBall = false;

        // The mode is reset to the controller's mode first, because LoadBoardMatrix switches to
        // Moving again if the start tile has a countdown.
        myGameMode = GameController.gameMode;
        ballSpeed = ballSpeedStandard;

        if (matrixData != null)
        {
            LoadBoardMatrix(matrixData);
        }

        if (stackUndo != null)
        {
            stackUndo.Clear();
            GameController.sharedGameController.UpdateTextMove(stackUndo.Count);
        }
        else
        {
            stackUndo = new Stack<MoveData>();
        }
    }

    #region Hints

    /// <summary>
    /// Runs at most once per board: the restart puts the hints back to the starting layout before
    /// the first hint is shown.
    /// </summary>
    public void UseHint()
    {
        if (!isRunningHint)
        {
            isRunningHint = true;
            Restart();
            
            ShowHintEffect();
        }
    }

    /// <summary>
    /// Stops after the last hint. If the hint wants the ball to reach its from tile first and
    /// nowGridPos is not that tile, the ball is started and UpdateBall shows the arrow halfway
    /// through; otherwise the arrow shows now.
    /// </summary>
    void ShowHintEffect()
    {
        if (iHintStep > hint.Count - 1)
            return;

        fromMoveData = hint[iHintStep];
        if (fromMoveData.waitBall && !nowGridPos.EqualsTo(fromMoveData.from))
        {
            StartRunningBall(ballSpeedStandard);
        }
        else
        {
            ShowArrowHint();   
        }
    }

    /// <summary>
    /// Places an arrow on the hint's from tile and the square on its to cell, then advances
    /// iHintStep. The arrow points up when the row decreases, down when it increases, right when
    /// the column increases, and left otherwise.
    /// </summary>
    void ShowArrowHint()
    {
        if (iHintStep > hint.Count - 1)
            return;

        if (hintSquare == null)
        {
            hintSquare = Instantiate(hintSquarePrefab);
        }

        if (hintArrow != null)
        {
            Destroy(hintArrow);
            hintArrow = null;
        }

        if (fromMoveData.from.r > (fromMoveData.to.r))
        {
            hintArrow = Instantiate(hintArrowUp);
        }
        else if (fromMoveData.from.r < (fromMoveData.to.r))
        {
            hintArrow = Instantiate(hintArrowDown);
        }
        else if (fromMoveData.from.c < (fromMoveData.to.c))
        {
            hintArrow = Instantiate(hintArrowRight);
        }
        else
        {
            hintArrow = Instantiate(hintArrowLeft);
        }

        // Set position for arrow
        GameObject currentTile = matrix[fromMoveData.from.r, fromMoveData.from.c];
        // The arrow takes the from tile's position and scale, then loops toward the to cell's
        // centre using iTween.
        hintArrow.transform.position = currentTile.transform.position;
        hintArrow.transform.localScale = currentTile.transform.localScale;

        // Set position to hint
        Vector3 hintTilePos = LocalPosFromGridPos(fromMoveData.to);
        hintSquare.transform.localPosition = hintTilePos;
        hintSquare.transform.localScale = currentTile.transform.localScale;

        // Arrow animation
        iTween.MoveTo(hintArrow, iTween.Hash("position", transform.TransformPoint(hintTilePos), "time", 1.6f, "delay", 0.2f,
            "easeType", iTween.EaseType.easeOutQuint, "loopType", iTween.LoopType.loop));

        // Tick hint step
        iHintStep++;
    }

    #endregion
}
