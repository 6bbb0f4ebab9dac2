/*
 * Batch-solves numbered puzzle levels and writes each solution to a text file in the app's
 * persistent data folder. ButtonRun reads the time limit, pack and starting level from the UI,
 * picks the heuristic, subscribes the solver callbacks and calls LoadLevel. LoadLevel parses a
 * level into nodes and matrix lines and starts the solver. The callbacks fill solvedStates, which
 * Update checks every frame. Update then writes the file or logs a status, and loads the next
 * level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.UI;
public class ExportLevel:MonoBehaviour
{
		
		/// <summary>
		/// Set from the number of cells in each parsed matrix line, and used by Update to turn flat
		/// cell indices back into coordinates.
		/// </summary>
		private int matrixSize = 4;
		private int nStep;
		
		private string foldername = "Levels/Normal/";
		private string exportFolderName;
		
		private int iLevel = 1;
		
		private List<string> listMatrixLine;
		private Puzzle.Heuristic mHeuristic;
		private Puzzle.PuzzleStrategy mStrategy;
		private Puzzle.State[] solvedStates;
		
		public InputField fieldTime;
		public InputField fieldPack;
		public InputField fieldLevel;
		public Dropdown dropDownAlgo;
		public Text textLog;
		
		public void ButtonRun ()
		{
				
				exportFolderName = Application.persistentDataPath + "/";
				
				foldername = "Levels/Normal/" + fieldPack.text + "/";
				
				mStrategy = new Puzzle.PuzzleStrategy ();
				mHeuristic = Puzzle.Heuristic.ManhattanDistance;
				
				// Dropdown index 1 selects ManhattanDistance2, and any other index keeps
				// ManhattanDistance.
				if (dropDownAlgo.value == 1) {
						mHeuristic = Puzzle.Heuristic.ManhattanDistance2;
				}
				mStrategy.timeLimit = int.Parse (fieldTime.text);
				iLevel = int.Parse (fieldLevel.text);
				
				mStrategy.OnPuzzleSolved += OnPuzzleSolved;
				mStrategy.DidFindPath += DidFindPath;
				
				LoadLevel (iLevel.ToString ());
				
				
		}

		// Use this for initialization
		private void Start ()
		{
				fieldTime.text = "180000";
				fieldPack.text = "Basic A";
				fieldLevel.text = "1";
		}
	
		// Update is called once per frame
		private void Update ()
		{
				if (solvedStates != null) {
						if (solvedStates.Length > 0) {
								StreamWriter sw = new StreamWriter (exportFolderName + iLevel + ".txt");
								//WRITE MATRIX
								foreach (string str in listMatrixLine) {
										sw.WriteLine (str);
								}
								//WRITE STEP COUNT
								sw.WriteLine (solvedStates.Length - 1);
								//WRITE STEPS
								int i = 0;
								foreach (Puzzle.State state in solvedStates) {
										if (i > 0) {
												// Turns a flat index into a (row, column) pair,
												// assuming row-major order; with matrixSize 4, index
												// 6 is written as (1,2).
												string str = "(" + state.from / matrixSize + "," + state.from % matrixSize
												+ ") (" + state.to / matrixSize + "," + state.to % matrixSize + ")";
												Debug.Log (str);
												sw.WriteLine (str);
										}
										i++;
								}
								sw.Close ();
								
								textLog.text = "LEVEL " + iLevel + " SAVE TO FILE";
						} else {
								// An empty array means the level was skipped because its file
								// exists, or the solver reported failure; checking for the file
								// tells the two apart.
								textLog.text = "LEVEL " + iLevel + (File.Exists (exportFolderName + iLevel + ".txt") ? " SOLVED ALREADY" : " NOT SOLVED");
						}
						// Cleared before LoadLevel, because LoadLevel can set an empty array
						// straight away for an exported level, and that must survive until the
						// next frame.
						solvedStates = null;
						iLevel++;
						LoadLevel (iLevel.ToString ());
				} 
		
		
		
		
		
		}
	
		private void LoadLevel (string filename)
		{
				// A level that has already been exported gets an empty result, so Update moves
				// past it on the next frame without solving it.
				if (System.IO.File.Exists (exportFolderName + filename + ".txt")) {
						Debug.Log ("SOLVED ALREADY");
						solvedStates = new Puzzle.State[0];
						return;
				} 
				
				solvedStates = null;
				Debug.Log ("==== SOLVE ====" + filename);
				TextAsset levelText = Resources.Load (foldername + filename) as TextAsset;
				// When no resource has this number, solvedStates stays null, so Update stops
				// advancing and the batch ends here.
				if (levelText == null) {
						return;
				}
				
				string str = levelText.text;
				
				List<Puzzle.Node> listNode = new List<Puzzle.Node> ();
				listMatrixLine = new List<string> ();
				using (StringReader reader = new StringReader(str)) {
						string line;
						int i=0;
						bool isReadingMatrix =true;
						while ((line = reader.ReadLine()) != null) {

								if (line.Length == 0) {
										//PASS
										continue;
								} 
								
								if (isReadingMatrix) {
										// Matches each parenthesised cell on a line; a line like
										// "(3,1) (-1) (5,0) (2,0)" yields 4 matches, so matrixSize
										// becomes 4.
										Regex rx = new Regex (@"\s?\(([^\(\)]+)\)\s?");
										MatchCollection matches = rx.Matches (line);

										
										if (matches.Count > 0) {
												matrixSize = matches.Count;
												if (matrixSize > 4) {
//													YEAH NOT SOLVE BIG MAP
												}
												foreach (Match match in matches) {
														
														CaptureCollection cc = match.Captures;                           
														
														string value = cc [0].Value.Replace ("(", string.Empty).Replace (")", string.Empty);
														string[] values = value.Split (',');
														int tileID = int.Parse (values [0]);
														Puzzle.Node node = new Puzzle.Node (tileID, false);
														// A negative tile id is read without a lock flag;
														// for other tiles, a second value of 1 marks the
														// tile as locked.
														if (tileID >= 0) { 
																int lockValue = int.Parse ( values [1]);
																node.isLocked = (lockValue == 1);
														}
														listNode.Add (node);
												}
										}
										if (i < matrixSize) {
												//WRITE MATRIX
												listMatrixLine.Add (line);
										}
										// After matrixSize non-empty lines the grid is complete. i
										// is set to -1 so the increment below brings it back to 0.
										if (i == matrixSize - 1) {
												//NEXT READ STEP
												isReadingMatrix = false;
												i = -1; // RESET COUNT
										}
								} else {
										// The first non-empty line after the grid holds the step
										// count, and parsing stops there.
										nStep = int.Parse (line);
										Debug.Log (nStep.ToString ());
										break;
								}
								
								i++;
						}
						
						
				}
				mStrategy.Solve (listNode.ToArray (), mHeuristic);
	
		}

		private void OnPuzzleSolved (int steps, int time, int statesExamined)
		{
		
				Debug.Log ("Solved :" + steps);
				Debug.Log ("Time :" + time);
				Debug.Log ("States :" + statesExamined);
				// A negative step count is treated as failure. Its empty result lets Update log
				// the level and continue; a real path arrives through DidFindPath.
				if (steps < 0) {
						solvedStates = new Puzzle.State[0];
				}
		}
	
		private void DidFindPath (Puzzle.State[] states)
		{
		
				solvedStates = states;
		
		}
}
