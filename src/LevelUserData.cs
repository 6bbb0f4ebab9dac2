/*
 * Holds one level's saved stars and fewest moves; bestMove starts at int.MaxValue so that any real
 * count is lower.
 */
using UnityEngine;

[System.Serializable]
public class LevelUserData
{
    public int numStars;
    public int bestMove = int.MaxValue;
    public LevelUserData()
    {
    }
    
    void Start()
    {
    
    }
    
    void Update()
    {
    
    }
}
