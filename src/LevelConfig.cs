/*
 * Level parameters. Scores derive from figures × dots × slices × 200, so 4, 3 and 2 give 4800
 * normal and 19200 max. MinScore truncates a fraction of the normal score.
 */
using UnityEngine;

public struct LevelConfig
{

    public float minimumScore;
    public int figures;
    public int dots;
    public int slices;
    public bool specialMoves;
    public int highScore;

    public int NormalScore()
    {
        return figures * dots * slices * 200;
    }
    public int MaxScore()
    {
        return NormalScore() * 4;
    }
    public int MinScore()
    {
        return (int)(NormalScore() * minimumScore);
    }
}
