/*
 * Plays every level of every Normal package and checks it against the solver. The board's move
 * target must equal its number of hint moves and the fewest steps the solver finds from the
 * board's tiles. A tile's number is read from its name after four letters, so Tile7 gives 7, and
 * an empty cell gives -1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void EveryLevelLoadsWithAHintPerTargetMoveAndTheSolverAgrees()
	{
		Package[] packages = GameController.currentPackageGroup.packages;
		for (int p = 0; p < packages.Length; p++)
			for (int level = 0; level < packages[p].levels.Length; level++)
			{
				Play(p, level);
				int target = Field<int>(Board, "moveTarget");
				Assert.Equal(target, Field<List<MoveData>>(Board, "hint").Count);
				Puzzle.Node[] nodes = Host.Matrix(Board).Cast<GameObject>()
					.Select(t => new Puzzle.Node(t ? int.Parse(t.name.Substring(4)) : -1, t && t.GetComponent<Tile>().isLocked)).ToArray();
				Assert.Equal(target, Solve(nodes).steps);
			}
		Assert.DoesNotContain("exception", log.ToString());
	}
}
