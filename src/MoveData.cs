/*
 * Records one move between two grid positions, with a wait-for-ball flag.
 */
using UnityEngine;

public class MoveData
{
    public GridPos from;
    public GridPos to;
    public bool waitBall;

    public MoveData()
    {
    }
}
