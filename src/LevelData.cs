/*
 * The level list. The Menu scene holds it and it survives scene loads, so the Level scene can ask
 * for the config of the level LevelButton recorded. Level 1 has GameManager's fallback values;
 * later levels add dots, figures and slices, raise the minimum, and from level 4 on allow the
 * special moves.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{

    public static LevelData Instance;
    public int levelNum = 10;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public LevelConfig CurrentLevelConfig()
    {
        int index = LevelButton.CurrentLevelIndex;
        LevelConfig config = new LevelConfig();
        config.dots = 3 + index / 2;
        config.figures = 4 + index / 3;
        config.slices = 2 + index / 4;
        config.minimumScore = 0.5f + index * 0.1f;
        config.specialMoves = index >= 3;
        return config;
    }
}
