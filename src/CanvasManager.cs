/*
 * Drives the in-level HUD and results panel. Gameplay code calls in to write the score, slice
 * count, level number and slice-type icon, while Update animates the "+N" popup and slides the
 * result panels. ShowResults shows the screen and places the panels at y 100 and -100, and
 * ShowMinimum starts their slide toward the centre. Win stores the outcome, so the Outcome button
 * either loads the next level index or restarts in place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so the most recently awakened canvas is the one other scripts reach.
    /// </summary>
    public static CanvasManager Instance;
    
    public Text levelText;
    public Text scoreText;
    public Text oneScore;
    public Text sliceText;
    public Text minimumScoreText;
    public Image minimumContainer;
    public Text outcomeText;
    public Image outcomeContainer;
    public Text highScoreText;
    public Image sliceType;
    /// <summary>
    /// Indexed by the integer value of SliceType, so the array order must follow the enum order.
    /// </summary>
    public Sprite[] sliceTypeSprites;

    public Transform resultsScreen;

    bool showEnding;
    bool victory;

    void Awake()
    {
        Instance = this;
        showEnding = false;
    }
    void Update()
    {
        float s = oneScore.transform.localScale.x;
        // The update s = 0.9s + 0.05 has its fixed point at 0.5, so after ShowOneScore sets the
        // scale to 1 it eases down through 0.95, 0.905 and so on toward half size.
        s = s * 0.9f + 0.05f;
        oneScore.transform.localScale = Vector3.one * s;
        if (showEnding)
        {
            s = minimumContainer.rectTransform.localPosition.y;
            // Scaling y by 0.95 every frame moves the panel geometrically toward 0, for example
            // 100, 95, 90.25.
            minimumContainer.rectTransform.localPosition = new Vector3(0, s * 0.95f, 0);
            s = outcomeContainer.rectTransform.localPosition.y;
            outcomeContainer.rectTransform.localPosition = new Vector3(0, s * 0.95f, 0);
        }
    }
    public void ShowOneScore(int score)
    {
        oneScore.text = "+" + score;
        oneScore.transform.localScale = Vector3.one;
    }
    public void ShowTotalScore(int score)
    {
        scoreText.text = "TOTAL:\n" + score;
    }
    public void ShowSlice(int slice)
    {
        sliceText.text = "SLICES: " + slice;
    }
    public void Restart()
    {
        GameManager.Instance.Restart();
        resultsScreen.gameObject.SetActive(false);
        // Clearing the flag lets the next ShowResults place the panels at their starting offsets
        // before any slide begins.
        showEnding = false;
    }
    public void SetSliceType(SliceType type)
    {
        sliceType.sprite = sliceTypeSprites[(int)type];
    }
    public void ShowLevel(LevelConfig config)
    {
        minimumScoreText.text = "MINIMUM:\n" + config.MinScore();
        // CurrentLevelIndex is zero-based, and it stays -1 when no level was picked from the menu,
        // which shows "LEVEL 0".
        levelText.text = "LEVEL " + (LevelButton.CurrentLevelIndex + 1);
    }
    public void ToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
    public void ShowResults()
    {
        resultsScreen.gameObject.SetActive(true);
        minimumContainer.rectTransform.localPosition = new Vector3(0, 100, 0);
        outcomeContainer.rectTransform.localPosition = new Vector3(0, -100, 0);
    }
    public void ShowMinimum()
    {
        showEnding = true;
    }
    public void Win(bool win)
    {
        outcomeText.text = win ? "PASSED!\n<NEXT LEVEL>" : "FAILED!\n<RESTART LEVEL>";
        victory = win;
    }

    public void Outcome()
    {
        if (victory)
            LevelButton.LoadLevel(LevelButton.CurrentLevelIndex + 1);
        else Restart();
    }


}
