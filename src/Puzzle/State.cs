namespace Puzzle
{
    /// <summary>
    /// One step of a solution: the tile at cell <c>from</c> slides into the empty cell <c>to</c>.
    /// Cells are row-major indices into the board.
    /// </summary>
    class State
    {
        public int from;
        public int to;
    }
}
