using System;

namespace Puzzle
{
    /// <summary>
    /// Randomizes an array using Fisher-Yates shuffle algorithm.
    /// </summary>
    sealed class LinearShuffle<T>
    {
        Random mRandom;

        internal LinearShuffle()
        {
            // The seed depends only on the second of the day modulo 37, so there are at most 37
            // seeds. For example, 100 s gives 37 + 37 * 26 = 999.
            int seed = 37 + 37 * ((int)DateTime.Now.TimeOfDay.TotalSeconds % 37);
            mRandom = new Random(seed);
        }

        internal void Shuffle(T[] array)
        {
            for (int i = 0, randomIndex; i < array.Length; i++)
            {
                // The upper bound of Random.Next is exclusive, so i + 1 lets element i stay put.
                randomIndex = NextRandom(0, i + 1);
                Swap(array, i, randomIndex);
            }
        }

        int NextRandom(int min, int max)
        {
            return mRandom.Next(min, max);
        }

        void Swap(T[] a, int i, int j)
        {
            T temp = a[i];
            a[i] = a[j];
            a[j] = temp;
        }

    }
}
