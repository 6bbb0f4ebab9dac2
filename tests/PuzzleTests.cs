/*
 * Tests the Puzzle solver on 3×3 boards written as cells. Each cell is a tile number with a locked
 * flag of 1, and (-1) is an empty cell. GameTest.Nodes reads them.
 */
using System.Linq;
using Xunit;

public class PuzzleTests : GameTest
{
	[Fact]
	public void SolvesInTheFewestMovesGivenAsCells()
	{
		// The only movable tile, the 2 at (1,2), must go left and then up into (0,1).
		(int steps, Puzzle.State[] states) = Solve(Nodes("(11,1)(-1)(9,1) (0,1)(-1)(2,0) (0,1)(0,1)(0,1)"));

		Assert.Equal(2, steps);
		// Cells are counted row by row, so (5,4) moves (1,2) to (1,1) and (4,1) moves (1,1) to
		// (0,1). Skip(1) drops the start state.
		Assert.Equal(new[] { (5, 4), (4, 1) }, states.Skip(1).Select(s => (s.from, s.to)));
	}

	[Fact]
	public void LockedTileNeverMoves()
	{
		Assert.Equal(1, Solve(Nodes("(11,1)(-1)(9,1) (0,1)(2,0)(0,1) (0,1)(0,1)(0,1)")).steps);
		// Locking the middle 2 leaves no solution, and the solver reports -1.
		Assert.Equal(-1, Solve(Nodes("(11,1)(-1)(9,1) (0,1)(2,1)(0,1) (0,1)(0,1)(0,1)")).steps);
	}

	[Fact]
	public void NotSolvedInTheTimeLimitGivesMinusOne()
	{
		(int steps, Puzzle.State[] states) = Solve(Nodes("(11,1)(-1)(9,1) (0,1)(-1)(2,0) (0,1)(0,1)(0,1)"), 0);

		Assert.Equal(-1, steps);
		Assert.Null(states);
	}

	[Fact]
	public void ShuffleCanLeaveAnElementInPlace()
	{
		Puzzle.LinearShuffle<int> shuffle = new Puzzle.LinearShuffle<int>();
		// Over fifty shuffles of {0, 1}, at least one must leave 0 first.
		Assert.Contains(Enumerable.Range(0, 50).Select(_ =>
		{
			int[] array = { 0, 1 };
			shuffle.Shuffle(array);
			return array[0];
		}), first => first == 0);
	}
}
