/*
 * Names one level by the key its saved progress uses, plus a star count.
 */
using System;

[Serializable]
public class Level
{
    public string fileName;
    public int numStar;
}
