/*
 * Gives each tile ID from 1 to 14 the directions it opens toward. For each open direction, it also
 * records which tile IDs may sit next to it there. The constructor picks the open directions by
 * ID, GetNeighborData builds an array indexed by the Direction value, and GetNeighbors supplies
 * the matching IDs. IDs outside 1 to 14 get no table at all.
 */
namespace Puzzle
{
    /// <summary>
    /// Node is the tile's representation in-game. It stores the node's value
    /// and also where it can freely slide to.
    /// </summary>
    class Node
    {
        public int nodeID;
        public bool isLocked;
        /// <summary>
        /// Four slots indexed by the Direction value; a null slot means the tile is closed on that
        /// side.
        /// </summary>
        public int[][] neighbourData;

        public Node(int ID, bool locked)
        {
            nodeID = ID;
            isLocked = locked;

            // The pairs 7 and 11, 8 and 12, 9 and 13, and 10 and 14 get the same single opening,
            // and this table does not tell them apart.
            switch (nodeID)
            {
                case 1:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Up, Direction.Down });
                    break;
                case 2:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Left, Direction.Right });
                    break;
                case 3:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Down, Direction.Left });
                    break;
                case 4:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Up, Direction.Left });
                    break;
                case 5:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Up, Direction.Right });
                    break;
                case 6:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Down, Direction.Right });
                    break;
                case 7:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Right });
                    break;
                case 8:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Down });
                    break;
                case 9:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Left });
                    break;
                case 10:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Up });
                    break;
                case 11:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Right });
                    break;
                case 12:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Down });
                    break;
                case 13:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Left });
                    break;
                case 14:
                    neighbourData = GetNeighborData(new Direction[] { Direction.Up });
                    break;
                default:
                    break;
            }
        }

        int[][] GetNeighborData(Direction[] directions)
        {
            // Any Direction whose int value is outside 0 to 3 would throw IndexOutOfRangeException
            // here.
            int[][] res = new int[4][];
            foreach (Direction direction in directions)
            {
                res[(int)direction] = GetNeighbors(direction);
            }
            return res;
        }

        /// <summary>
        /// Returns all the tiles that connect in a certain destination.
        /// </summary>
        int[] GetNeighbors(Direction direction)
        {
            // Each list holds the IDs that open back toward this tile: every ID returned for Up
            // opens Down, for Right opens Left, and for Left opens Right. Example: tile 3 opens
            // Down and Left, so it gets the Down list {1, 4, 5, 10, 14} and the Left list {2, 5,
            // 6, 7, 11}.
            if (direction == Direction.Up)
            {
                return new int[] { 1, 3, 6, 8, 12 };
            }
            else if (direction == Direction.Right)
            {
                return new int[] { 2, 3, 4, 9, 13 };
            }
            else if (direction == Direction.Left)
            {
                return new int[] { 2, 5, 6, 7, 11 };
            }
            else
            {
                // Every direction not matched above lands here and gets the IDs that open Up.
                return new int[] { 1, 4, 5, 10, 14 };
            }
        }

    }
}
