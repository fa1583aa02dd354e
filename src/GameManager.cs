/*
 * Runs one level through Intro, Play, Score and Final. Start loads the level config, or a
 * fallback, and subscribes to touches. IntroDone spawns the dots and figures and switches to Play,
 * where touches are routed to Cursor. Each fired slice calls Slice, and at zero ToScore sorts the
 * figures by damage. Update then tallies them one by one with a size animation and compares the
 * sum with MinScore. On a pass it expands the walls and runs ShowFinal two seconds later.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{

    private enum GameState
    {
        Intro,
        Play,
        Score,
        Final
    }

    public static GameManager Instance;
    public Spawner spawner;

    /// <summary>
    /// Kept so that OnDestroy removes the same delegate it added.
    /// </summary>
    ScreenTouch myTouchDelegate;
    GameState currentState;

    int slices;
    /// <summary>
    /// score is added during play through AddScore. afterScore is rebuilt from figure damage during
    /// scoring and is the value judged against the minimum.
    /// </summary>
    int score;
    int afterScore;

    LevelConfig levelConfig;

    int countedFigures;
    int scoreStep;

    void Awake()
    {
        Instance = this;
        spawner = GetComponent<Spawner>();
    }
    void Start()
    {

        if (LevelData.Instance != null) levelConfig = LevelData.Instance.CurrentLevelConfig();
        else
        {
            // This fallback's MinScore is 4 × 3 × 2 × 200 × 0.5 = 2400.
            levelConfig = new LevelConfig();
            levelConfig.dots = 3;
            levelConfig.slices = 2;
            levelConfig.figures = 4;
            levelConfig.minimumScore = 0.5f;
            levelConfig.specialMoves = false;
        }

        currentState = GameState.Intro;
        InputManager.Instance.SetDetectTouch(true);
        myTouchDelegate = new ScreenTouch(TouchParser);
        InputManager.Instance.AddTouchListener(myTouchDelegate);
        slices = levelConfig.slices;
        score = 0;
        Time.timeScale = 1;
    }

    public void IntroDone()
    {
        currentState = GameState.Play;
        CanvasManager.Instance.ShowSlice(slices);
        CanvasManager.Instance.ShowTotalScore(score);
        CanvasManager.Instance.ShowLevel(levelConfig);
        spawner.SpawnDots(levelConfig.dots);
        spawner.SpawnFigures(levelConfig.figures);
        Cursor.Instance.SetSpecialMoves(levelConfig.specialMoves);

    }
    void TouchParser(Vector2 point, TouchState state)
    {
        // Touches are ignored outside Play, including during scoring.
        if (currentState != GameState.Play) return;   
        Vector2 worldPoint = Camera.main.ScreenToWorldPoint(point);

        if (state == TouchState.Start)
        {
            Cursor.Instance.Begin(worldPoint);
        }
        if (state == TouchState.Stay)
        {
            Cursor.Instance.Drag(worldPoint);
        }
        if (state == TouchState.End)
        {
            Cursor.Instance.End(worldPoint);
        }
    }



    void ToScore()
    {
        afterScore = 0;
        scoreStep = 0;
        countedFigures = 0;
        currentState = GameState.Score;
        CanvasManager.Instance.ShowResults();
        // Ascending order counts the largest damage last.
        Figure.Figures.Sort((a, b) => { return a.damage.CompareTo(b.damage); });
        for (int i = 0; i < Figure.Figures.Count; i++)
        {
            Figure.Figures[i].transform.localScale = Vector3.one * 0.5f;
        }
    }

    bool toFinal;
    float finalStarts;
    void Update()
    {
        // Uses Time.time, so the two-second delay follows the game's time scale.
        if (toFinal && Time.time > finalStarts)
        {
            toFinal = false;
            ShowFinal();
        }
        if (currentState != GameState.Score) return;
     
        // Eases the time scale 10% toward 1 each frame, undoing any slowdown left by the last
        // slice.
        Time.timeScale = Mathf.Lerp(Time.timeScale, 1, 0.1f);

        int charge = 12;

        // Each frame adds floor(ln(uncounted + 5)): 2 while three or more figures remain
        // uncounted, 1 otherwise. With a threshold of 12 per counted figure, the first figure
        // counts on the first frame and the rest follow roughly every 6 frames.
        scoreStep += Mathf.FloorToInt(Mathf.Log(Figure.Figures.Count - countedFigures + 5));

        for (int i = 0; i < countedFigures; i++)
        {
            float verdictSize = (float)i / Figure.Figures.Count;
            // The target scale falls from 3 for the first counted figure toward 1. With 4 figures,
            // i = 2 gives 3 - 0.25 × 2 = 2.5.
            verdictSize = 3f - verdictSize * verdictSize * 2f;
            float currentSize = Figure.Figures[i].transform.localScale.x;
            // The newest figure shrinks 2% per frame from its 1.2 pop while counting continues.
            // The others ease 1% per frame toward their targets.
            if (i == countedFigures - 1 && countedFigures != Figure.Figures.Count)
                Figure.Figures[i].transform.localScale = Vector3.one * currentSize * 0.98f;
            else Figure.Figures[i].transform.localScale = Vector3.one * (currentSize * 0.99f + verdictSize * 0.01f);
        }
       

        if (scoreStep > charge * countedFigures && countedFigures < Figure.Figures.Count)
        {

            afterScore += Figure.Figures[countedFigures].damage;
            CanvasManager.Instance.ShowOneScore(Figure.Figures[countedFigures].damage);
            CanvasManager.Instance.ShowTotalScore(afterScore);
            Figure.Figures[countedFigures].GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            Figure.Figures[countedFigures].GetComponent<Rigidbody2D>().angularVelocity *= 0.1f;
            // Freezing position and removing gravity keeps the figure in place for the animation.
            Figure.Figures[countedFigures].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
            Figure.Figures[countedFigures].GetComponent<Rigidbody2D>().gravityScale = 0;
            Figure.Figures[countedFigures].transform.localScale = Vector3.one * 1.2f;
            // Local x and y go to 0, and z falls with each figure counted, for example 0.4, 0.3,
            // 0.2, 0.1 for four figures.
            Figure.Figures[countedFigures].transform.localPosition = new Vector3(0, 0, (Figure.Figures.Count - countedFigures) * 0.1f);
            countedFigures++;
            if (countedFigures == Figure.Figures.Count)
            {
                CanvasManager.Instance.ShowMinimum();
                // The comparison is strict, so a tally equal to the minimum fails.
                CanvasManager.Instance.Win(afterScore > levelConfig.MinScore());
                if (afterScore > levelConfig.MinScore())
                {
                    Walls.Instance.Expand();
                    toFinal = true;
                    finalStarts = Time.time + 2f;
                }
            }
        }
    }


    void ShowFinal()
    {
        currentState = GameState.Final;

        foreach (Figure f in Figure.Figures)
            Destroy(f.gameObject);

        // Spawns four final dots per configured figure.
        spawner.SpawnFinalDots(levelConfig.figures * 4);
    }

    public void AddScore(int score)
    {
        this.score += score;
        CanvasManager.Instance.ShowTotalScore(this.score);
    }
    
    public void Slice()
    {
        slices--;
        CanvasManager.Instance.ShowSlice(slices);
        // Scoring starts on the slice that brings the count to exactly zero.
        if (slices == 0) { ToScore(); return; }

    }
    void OnDestroy()
    {
        if (InputManager.Instance != null)
        {
            InputManager.Instance.RemoveTouchListener(myTouchDelegate);
        }
    }
    public void Restart()
    {
        Cursor.Instance.Reset();
        // Restart leaves the state at Intro, so touches do nothing until IntroDone runs again.
        // afterScore is reset later, by ToScore.
        currentState = GameState.Intro;
        toFinal = false;
        spawner.Clear();
        Walls.Instance.Restart();
        slices = levelConfig.slices;
        score = 0;
        Time.timeScale = 1;
    }

}
