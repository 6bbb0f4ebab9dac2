namespace Puzzle
{
    /// <summary>
    /// How PuzzleStrategy orders states of equal cost. Both keep the search admissible.
    /// </summary>
    enum Heuristic
    {
        ManhattanDistance,
        ManhattanDistance2
    }
}
