namespace Puzzle
{
    /// <summary>
    /// The four sides of a tile. The values 0 to 3 match the game's tile edges and index
    /// Node.neighbourData.
    /// </summary>
    enum Direction
    {
        Right,
        Down,
        Left,
        Up
    }
}
