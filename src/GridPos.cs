/*
 * Holds a cell's row and column. EqualsTo compares both coordinates; IsNextTo is true only when
 * the row and column differences add up to exactly 1, so diagonal cells and the same cell return
 * false.
 */
using UnityEngine;

public class GridPos  {
	public int r;
	public int c;

	public GridPos(int row, int column)  {
		r = row;
		c = column;
	}

	public bool EqualsTo(GridPos otherGridPos) {
		if ((r == otherGridPos.r) && (c == otherGridPos.c)) {
			return true;
		}

		return false;
	}

	public bool IsNextTo(GridPos otherGridPos) {
		int deltaR = Mathf.Abs (r - otherGridPos.r);
		int deltaC = Mathf.Abs (c - otherGridPos.c);

		int nSum = deltaR + deltaC;
		if (nSum == 1) 
			return true;
		
		return false;
	}

}
