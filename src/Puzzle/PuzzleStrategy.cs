using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Puzzle
{
    /// <summary>
    /// Finds the fewest slides that join the start tile to the destination tile with an A* search.
    /// Boards of up to 4 x 4 cells are supported; each board is a ulong with 4 bits per cell.
    /// </summary>
    class PuzzleStrategy
    {
        /// <summary>
        /// Raised once by every Solve with (steps, timeMs, statesExamined). steps is -1 when no
        /// solution was found in time or at all.
        /// </summary>
        public event Action<int, int, int> OnPuzzleSolved;

        /// <summary>
        /// Raised after OnPuzzleSolved when a solution was found. states[0] is the start (from and
        /// to are -1) and every later state is one move.
        /// </summary>
        public event Action<State[]> DidFindPath;

        /// <summary>
        /// Search time limit in milliseconds.
        /// </summary>
        public int timeLimit = 180000;

        // A cell holds nodeID + 1, so 0 is an empty cell and 1 to 15 are the IDs 0 to 14.
        const int mMaxSize = 4;
        static readonly int[] mRowStep = { 0, 1, 0, -1 };
        static readonly int[] mColStep = { 1, 0, -1, 0 };
        static readonly int[] mOpenSides = new int[16];
        static readonly bool[,,] mConnects = new bool[16, 4, 16];

        int mSize;
        bool[] mLocked;
        int[] mCells;
        Heuristic mHeuristic;

        /// <summary>
        /// Reads the connectivity of every ID from Node, so the search follows the game's rules.
        /// </summary>
        static PuzzleStrategy()
        {
            for (int id = 0; id <= 14; id++)
            {
                int[][] data = new Node(id, false).neighbourData;
                for (int side = 0; data != null && side < 4; side++)
                {
                    if (data[side] == null)
                    {
                        continue;
                    }
                    mOpenSides[id + 1] |= 1 << side;
                    foreach (int other in data[side])
                    {
                        mConnects[id + 1, side, other + 1] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Solves the N x N board given row-major (an empty cell has nodeID -1) and
        /// raises the events before returning.
        /// </summary>
        public void Solve(Node[] nodes, Heuristic heuristic)
        {
            int size = (int)Math.Round(Math.Sqrt(nodes.Length));
            Stopwatch watch = Stopwatch.StartNew();
            mSize = size;
            mHeuristic = heuristic;
            int examined = 0;
            State[] states = size <= mMaxSize ? Search(Load(nodes), watch, ref examined) : null;

            if (OnPuzzleSolved != null)
            {
                int steps = states == null ? -1 : states.Length - 1;
                OnPuzzleSolved(steps, (int)watch.ElapsedMilliseconds, examined);
            }
            if (states != null && DidFindPath != null)
            {
                DidFindPath(states);
            }
        }

        /// <summary>
        /// Stores the locks and returns the start board as a key.
        /// </summary>
        ulong Load(Node[] nodes)
        {
            mLocked = new bool[nodes.Length];
            mCells = new int[nodes.Length];
            ulong key = 0;
            for (int i = 0; i < nodes.Length; i++)
            {
                int id = nodes[i].nodeID;
                mLocked[i] = id >= 0 && nodes[i].isLocked;
                key |= (ulong)(id + 1) << (4 * i);
            }
            return key;
        }

        /// <summary>
        /// A* with f = g + (solved ? 0 : 1); ties go to the smaller heuristic value, then to the
        /// older state. Returns null when time runs out or no solution exists.
        /// </summary>
        State[] Search(ulong start, Stopwatch watch, ref int examined)
        {
            Dictionary<ulong, ulong> parents = new Dictionary<ulong, ulong>();
            PriorityQueue<ulong, (int f, int tie, int age)> open =
                new PriorityQueue<ulong, (int f, int tie, int age)>();
            // The start's f is 1 as if unsolved; a solved start ends the search when dequeued.
            parents[start] = start;
            open.Enqueue(start, (1, 0, 0));
            int order = 0;
            int tie;

            ulong key;
            (int f, int tie, int age) priority;
            while (open.TryDequeue(out key, out priority))
            {
                if (watch.ElapsedMilliseconds >= timeLimit)
                {
                    return null;
                }
                examined++;
                Decode(key);

                // Only the start can come out solved: solved children end the search at once,
                // which is safe because every state still queued has f >= the child's f.
                if (key == start && Evaluate(out tie))
                {
                    return BuildPath(parents, key);
                }

                for (int to = 0; to < mCells.Length; to++)
                {
                    if (mCells[to] != 0)
                    {
                        continue;
                    }
                    for (int side = 0; side < 4; side++)
                    {
                        int from = Neighbour(to, side);
                        if (from < 0 || mCells[from] == 0 || mLocked[from])
                        {
                            continue;
                        }
                        int value = mCells[from];
                        ulong child = (key & ~(0xFUL << (4 * from))) | ((ulong)value << (4 * to));
                        if (!parents.TryAdd(child, key))
                        {
                            continue;
                        }

                        mCells[to] = value;
                        mCells[from] = 0;
                        bool solved = Evaluate(out tie);
                        mCells[from] = value;
                        mCells[to] = 0;

                        if (solved)
                        {
                            return BuildPath(parents, child);
                        }
                        // The parent is unsolved, so its g is priority.f - 1 and the child's f is
                        // g + 1 + 1.
                        open.Enqueue(child, (priority.f + 1, tie, ++order));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the pipe from the start tile through mCells. Returns true when it reaches a
        /// destination tile; otherwise tie is the heuristic value used to order equal costs.
        /// </summary>
        bool Evaluate(out int tie)
        {
            tie = 0;
            int cell = Find(11, 14);
            int target = Find(7, 10);
            if (cell < 0 || target < 0)
            {
                return false;
            }

            int side = Log2(mOpenSides[mCells[cell]]);
            int row = 0;
            int col = 0;
            for (int guard = 0; guard < mCells.Length; guard++)
            {
                row = cell / mSize + mRowStep[side];
                col = cell % mSize + mColStep[side];
                int next = Neighbour(cell, side);
                if (next < 0 || !mConnects[mCells[cell], side, mCells[next]])
                {
                    break;
                }
                int value = mCells[next];
                if (value >= 8 && value <= 11)
                {
                    return true;
                }
                int sides = mOpenSides[value] & ~(1 << ((side + 2) & 3));
                if (sides == 0)
                {
                    break;
                }
                side = Log2(sides);
                cell = next;
            }

            tie = Math.Abs(row - target / mSize) + Math.Abs(col - target % mSize);
            if (mHeuristic == Heuristic.ManhattanDistance2)
            {
                int nearest = 2 * mMaxSize;
                for (int i = 0; i < mCells.Length; i++)
                {
                    if (mCells[i] == 0)
                    {
                        int distance = Math.Abs(row - i / mSize) + Math.Abs(col - i % mSize);
                        nearest = Math.Min(nearest, distance);
                    }
                }
                tie += nearest;
            }
            return false;
        }

        /// <summary>
        /// Returns the first cell holding an ID from minID to maxID, or -1.
        /// </summary>
        int Find(int minID, int maxID)
        {
            for (int i = 0; i < mCells.Length; i++)
            {
                if (mCells[i] > minID && mCells[i] <= maxID + 1)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the cell next to cell on the given side, or -1 off the board.
        /// </summary>
        int Neighbour(int cell, int side)
        {
            int row = cell / mSize + mRowStep[side];
            int col = cell % mSize + mColStep[side];
            return row < 0 || row >= mSize || col < 0 || col >= mSize ? -1 : row * mSize + col;
        }

        void Decode(ulong key)
        {
            for (int i = 0; i < mCells.Length; i++)
            {
                mCells[i] = (int)(key >> (4 * i)) & 0xF;
            }
        }

        static int Log2(int bits)
        {
            int index = 0;
            while ((bits & 1) == 0)
            {
                bits >>= 1;
                index++;
            }
            return index;
        }

        /// <summary>
        /// Walks the parent map back to the start; each move is read off the difference of two
        /// boards: the cell that empties is from, the cell that fills is to.
        /// </summary>
        State[] BuildPath(Dictionary<ulong, ulong> parents, ulong goal)
        {
            List<ulong> keys = new List<ulong>();
            keys.Add(goal);
            while (parents[keys[keys.Count - 1]] != keys[keys.Count - 1])
            {
                keys.Add(parents[keys[keys.Count - 1]]);
            }
            keys.Reverse();

            State[] states = new State[keys.Count];
            states[0] = new State { from = -1, to = -1 };
            for (int s = 1; s < keys.Count; s++)
            {
                states[s] = new State();
                for (int i = 0; i < mCells.Length; i++)
                {
                    bool wasEmpty = ((keys[s - 1] >> (4 * i)) & 0xF) == 0;
                    bool isEmpty = ((keys[s] >> (4 * i)) & 0xF) == 0;
                    if (!wasEmpty && isEmpty)
                    {
                        states[s].from = i;
                    }
                    else if (wasEmpty && !isEmpty)
                    {
                        states[s].to = i;
                    }
                }
            }
            return states;
        }
    }
}
