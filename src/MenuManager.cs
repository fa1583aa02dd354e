/*
 * Builds the level menu. Start resets the time scale, which a level may leave frozen, and adds one
 * LevelButton for each of LevelData's levelNum levels, indexed from zero.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{

    public Transform levelContainer;
    public Transform levelButton;

    void Start()
    {
        Time.timeScale = 1;
        int levelCount = LevelData.Instance.levelNum;
        for (int i = 0; i < levelCount; i++)
        {
            Transform newButton = Instantiate(levelButton);
            newButton.GetComponent<LevelButton>().SetLevel(i);
            newButton.SetParent(levelContainer);
        }
    }
}
