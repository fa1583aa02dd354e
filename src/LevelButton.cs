/*
 * One menu button per level. SetLevel labels it and starts a staggered pop-in, and Update counts
 * progress down, fading and scaling the button in and enabling clicks only at the end. Clicking
 * stores the chosen index in a static that survives the scene load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour
{

    int levelIndex;
    /// <summary>
    /// Stays -1 until a level is chosen, and being static it outlives LoadScene.
    /// </summary>
    static int currentLevelIndex = -1;

    float progress;

    bool appeared;

    public static int CurrentLevelIndex { get { return currentLevelIndex; } }

    public void SetLevel(int index)
    {

        GetComponent<Button>().interactable = false;

        // progress starts at index + 4 and falls 12 per second, so growth starts when it drops
        // below 3.5: after about 0.04 s for index 0 and about 0.46 s for index 5.
        progress = index + 4;
        // Pads the label to two digits: index 8 shows "LV 09" and index 9 shows "LV 10".
        string zero = index < 9 ? "0" : string.Empty;
        GetComponentInChildren<Text>().text = "LV " + zero + (index + 1);
        transform.localScale = Vector3.one * 0.2f;
        GetComponentInChildren<Text>().color = new Color(0, 0, 0, 0);
        appeared = false;
        levelIndex = index;

    }
    void Update()
    {
        if (appeared) return;
        progress -= Time.deltaTime * 12;
        if (progress < 3.5f)
        {
            if (progress < 0)
            {
                progress = 0;
                appeared = true;
                GetComponent<Button>().interactable = true;
            }
            GetComponentInChildren<Text>().color = new Color(0, 0, 0, 1f - progress * 0.5f);
            // The scale is 1 - (p²/2 - p)/4, giving about 0.34 at p = 3.5, 1.125 at p = 1 and 1 at
            // p = 0. The text alpha stays at or below zero until p drops below 2.
            transform.localScale = Vector3.one * (1 - (progress * progress * 0.5f - progress) * 0.25f);
        }
    }
    public void LoadLevel()
    {
        currentLevelIndex = levelIndex;
        SceneManager.LoadScene("Level");
    }
    public static void LoadLevel(int index)
    {
        currentLevelIndex = index;
        SceneManager.LoadScene("Level");
    }

}
