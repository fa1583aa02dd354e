/*
 * Drives the game end to end through Program.Start and typed commands such as wait, click, press,
 * move, release and touch, and checks the text each command prints alongside live objects, static
 * lists such as Figure.Figures and Dot.Dots, and singletons. The helpers build on one another:
 * Level seeds Random and plays from the menu into a level, SliceLine and PlayBothSlices add
 * gestures, and FinishWith rigs the remaining damage so that a test chooses the final tally. The
 * game keeps its state in statics shared between tests, so the assembly attribute turns off
 * parallel test runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game played through the start's scenes with typed commands, as a player would.
/// The screen is 800 x 600 pixels, 50 a unit, with the centre at (400, 300).
/// </summary>
public class JobTests
{
    static string Run(params string[] commands)
    {
        // string.Concat enumerates the lazy Select at once, so every command runs exactly once, in
        // the given order, and the returned text holds all their output for later Contains checks.
        return string.Concat(commands.Select(Program.Command));
    }

    static int Count(string name)
    {
        // Matches exact object names such as dotPrefab, cut or wall among the objects from
        // Host.Live(true).
        return Host.Live(true).Count(o => o.name == name);
    }

    /// <summary>
    /// From the menu to the end of the level's intro.
    /// </summary>
    static string Level(int number, int seed = 1)
    {
        // The seed is set before the scene starts, so a test gets the same random layout on every
        // run.
        Random.InitState(seed);
        // The first test shows LV 10 refusing clicks at 0.5 s and taking them at 1.2 s, and wait
        // 2.1 covers the intro, after which three dots exist. ToString("00") turns 1 into "LV 01".
        return Program.Start("Menu") + Run("wait 1.2", "click LV " + number.ToString("00"), "wait 2.1");
    }

    /// <summary>
    /// Drags from the centre to 6 units right: the smoothed drag passes 2 units on the second move.
    /// </summary>
    static string SliceLine()
    {
        // The first move alone gives three cuts but no slice; the repeated move at the same point
        // is the frame that fires it.
        return Run("press 400 300", "move 700 300", "move 700 300", "release");
    }

    /// <summary>
    /// Plays level 1 up to the frame that fires its second and last slice, still held.
    /// </summary>
    static string PlayBothSlices()
    {
        Level(1);
        SliceLine();
        // The wait 1.5 lets the first slice recover, because a press sooner is ignored. The drag
        // goes from the centre to y = 600, which is 300 px or 6 units straight up.
        return Run("wait 1.5", "press 400 300", "move 400 600", "move 400 600");
    }

    /// <summary>
    /// Plays both slices of level 1, then sets the damage still to be tallied so that the tally
    /// comes to total. The kept InputManager comes first in the frame, so GameManager counts the
    /// least damaged figure in the frame that fires the last slice.
    /// </summary>
    static void FinishWith(int total)
    {
        Assert.NotNull(InputManager.Instance);
        // Both slices must have fired before the damage is rewritten, otherwise the tally would
        // not be the next thing to happen.
        Assert.Contains("SLICES: 0", PlayBothSlices());
        // For example, with total 2401 and a first figure at 900 damage, the second figure gets
        // 1501 and the rest get 0, so the tally sums to 2401.
        Figure.Figures[1].damage = total - Figure.Figures[0].damage;
        Figure.Figures.Skip(2).ToList().ForEach(figure => figure.damage = 0);
        // Releasing and waiting one second lets the tally reach the outcome text.
        Run("release", "wait 1");
    }

    static Color Colour(Component component)
    {
        return component.GetComponent<SpriteRenderer>().color;
    }

    [Fact]
    public void MenuButtonsPopInAndTakeClicksOnceAppeared()
    {
        // After only 0.1 s, every button label from LV 01 to LV 10 is already printed.
        string menu = Program.Start("Menu") + Run("wait 0.1");
        for (int i = 1; i <= 10; i++) Assert.Contains("Text: LV " + i.ToString("00"), menu);
        Assert.Equal("no button to click: LV 10\n", Run("wait 0.4", "click LV 10"));
        // At this point LV 01 already takes clicks while LV 10 does not.
        Button first = Host.Live(true).Select(o => o.GetComponent<Button>()).First(b => b != null && b.GetComponentInChildren<Text>().text == "LV 01");
        Assert.True(first.interactable);
        Assert.Contains("levelText: LEVEL 10", Run("wait 0.7", "click LV 10", "wait 2.1"));
    }

    [Fact]
    public void ChosenLevelBringsItsConfigAndNoLevelDataTheFallback()
    {
        string level = Level(2);
        Assert.Contains("levelText: LEVEL 2", level);
        // The doubled backslash is there because the printed text shows line breaks as a literal
        // backslash followed by n.
        Assert.Contains("minimumScoreText: MINIMUM:\\n2880", level);
        // With no LevelData, the level scene falls back to the defaults: a 2400 minimum and two
        // slices.
        LevelData.Instance = null;
        string fallback = Program.Start("Level") + Run("wait 2.1");
        Assert.Contains("minimumScoreText: MINIMUM:\\n2400", fallback);
        Assert.Contains("sliceText: SLICES: 2", fallback);
    }

    [Fact]
    public void LevelStartsWithWallsIntroThenSpawnsAndTakesTouches()
    {
        Random.InitState(3);
        Program.Start("Menu");
        // The press lands at 0.5 s, during the intro, while the walls are still fading in.
        Run("wait 1.2", "click LV 01", "wait 0.5", "press 400 300");
        // A press during the intro leaves time at full speed; compare the press at the end, which
        // drops the time scale to 0.1.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Count("dotPrefab"));
        GameObject[] walls = Host.Live(true).Where(o => o.name == "wall").ToArray();
        Assert.All(walls, wall => Assert.InRange(Colour(wall.transform).a, 0, 0.9f));
        string started = Run("release", "wait 1.6");
        Assert.Contains("sliceText: SLICES: 2", started);
        Assert.Contains("scoreText: TOTAL:\\n0", started);
        // Three dots and four figures match the fallback config's dots = 3 and figures = 4.
        Assert.Equal(3, Count("dotPrefab"));
        Assert.Equal(4, Figure.Figures.Count);
        Assert.Equal(6, Count("wall"));
        Assert.All(walls, wall => Assert.Equal(1, Colour(wall.transform).a));
        Assert.All(walls, wall => Assert.Equal(4.9f, ((Vector2)wall.transform.position).magnitude, 3));
        Run("press 400 300");
        Assert.Equal(0.1f, Time.timeScale);
    }

    [Fact]
    public void SingleTouchWinsOverMouseAndCanceledTouchEnds()
    {
        Level(1);
        Run("touch 500 300 began");
        // Screen x 500 is 100 px right of centre, which at 50 px a unit is 2 units.
        Assert.Equal(2, Cursor.Instance.transform.position.x, 3);
        Assert.Equal(3, Count("cut"));
        // Neither the mouse press elsewhere nor the touch held at one point fires a slice, because
        // the touch keeps control.
        string held = Run("press 100 300", "touch 500 300 moved", "touch 500 300 stationary", "touch 500 300 moved");
        Assert.DoesNotContain("SLICES", held);
        Run("touch 500 300 canceled");
        Assert.Equal(0, Count("cut"));
    }

    [Fact]
    public void LineSliceScoresChordsOfCrossedFigures()
    {
        Level(1);
        Run("press 400 300", "move 700 300");
        Assert.Equal(3, Count("cut"));
        string fired = Run("move 700 300");
        Assert.Contains("sliceText: SLICES: 1", fired);
        Assert.InRange(Time.timeScale, 0, 0.05f);
        int total = 0;
        foreach (Figure figure in Figure.Figures)
        {
            // A fresh dot scores 200 a unit of chord, doubled for a super cut over 1.9 units.
            int expected = 0;
            foreach (Transform brush in figure.transform)
            {
                // Each brush's x scale is taken as half its chord. For example, a chord of 2.0
                // scores floor(400) × 2 = 800, while a chord of 1.5 scores 300.
                float chord = brush.localScale.x * 2;
                Assert.Equal(chord > 1.9f, brush.gameObject.name == "superBrush");
                expected += Mathf.FloorToInt(chord * 200) * (chord > 1.9f ? 2 : 1);
            }
            Assert.Equal(expected, figure.damage);
            total += figure.damage;
        }
        Assert.True(total > 0);
        Assert.Contains("scoreText: TOTAL:\\n" + total, fired);
        // Dots hit by a slice turn to half red until a wall hit makes them white again.
        Assert.All(Dot.Dots, dot => Assert.Equal(0.5f, Colour(dot).r));
        Run("release", "wait 1.5");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PushOrPullFiresOnReleaseAwayFromOrTowardThePoint()
    {
        Level(4, 2);
        SliceLine();
        Run("wait 1.5");
        string type = CanvasManager.Instance.sliceType.sprite.name;
        Assert.Contains(type, new[] { "Push", "Pull" });
        // The world point under screen centre, which is where the press and release below happen.
        Vector2 point = Camera.main.ScreenToWorldPoint(new Vector3(400, 300, 0));
        string fired = Run("press 400 300", "release");
        Assert.Contains("sliceText: SLICES: 0", fired);
        // Dots well inside the walls keep the kick they got; one at a wall may bounce at once.
        Dot[] inside = Dot.Dots.Where(dot => ((Vector2)dot.transform.position).magnitude < 3.9f).ToArray();
        Assert.NotEmpty(inside);
        foreach (Dot dot in inside)
        {
            Vector2 away = (Vector2)dot.transform.position - point;
            Vector2 velocity = dot.GetComponent<Rigidbody2D>().velocity;
            // A positive dot product means the dot moves away from the point. For example, a dot
            // at (2, 0) moving at (1, 0) from the origin gives 2, so it was pushed.
            float along = velocity.x * away.x + velocity.y * away.y;
            Assert.True(type == "Push" ? along > 0 : along < 0);
        }
    }

    [Fact]
    public void CutEffectDrawsEachCutAndThinsAway()
    {
        Level(1);
        SliceLine();
        Mesh mesh = Slicer.Instance.GetComponent<MeshFilter>().mesh;
        int cuts = Figure.Figures.Sum(figure => figure.transform.childCount);
        int super = Count("superBrush");
        // Each cut is drawn as a quad of four vertices.
        Assert.Equal(4 * cuts, mesh.vertices.Length);
        // Super cuts are coloured red with no blue, and the others blue with no red.
        Assert.Equal(4 * super, mesh.colors.Count(c => c.r == 1 && c.b == 0));
        Assert.Equal(4 * (cuts - super), mesh.colors.Count(c => c.r == 0 && c.b == 1));
        // Vertices 0 and 3 span the quad's width, which must shrink as the effect fades.
        Vector2 width = mesh.vertices[0] - mesh.vertices[3];
        Run("wait 0.1");
        mesh = Slicer.Instance.GetComponent<MeshFilter>().mesh;
        Assert.True(((Vector2)(mesh.vertices[0] - mesh.vertices[3])).magnitude < width.magnitude);
        Run("wait 1");
        // By 1.1 s after the slice, the mesh has no vertices left.
        Assert.Empty(Slicer.Instance.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Fact]
    public void DotHittingWallTurnsFreshAgain()
    {
        Level(1);
        SliceLine();
        Run("wait 3");
        Assert.All(Dot.Dots, dot => Assert.Equal(Color.white, Colour(dot)));
        // Every dot has bounced back to white and stays near the walls, which sit 4.9 units from
        // the centre.
        Assert.All(Dot.Dots, dot => Assert.InRange(((Vector2)dot.transform.position).magnitude, 0, 5.7f));
    }

    [Fact]
    public void ScoringTalliesLeastDamageFirstThenPassBringsFinalDots()
    {
        string tally = PlayBothSlices() + Run("release");
        // Sixty frames of 0.0167 s add up to about one second of tally.
        for (int i = 0; i < 60; i++) tally += Run("wait 0.0167");
        // "oneScore: +" is 11 characters long, so Substring(11) leaves the number.
        int[] scores = tally.Split('\n').Where(l => l.StartsWith("oneScore: +")).Select(l => int.Parse(l.Substring(11))).ToArray();
        Assert.Equal(scores.OrderBy(s => s), scores);
        // After the tally, Figure.Figures itself is in ascending order of damage.
        Assert.Equal(Figure.Figures.Select(f => f.damage).OrderBy(d => d), Figure.Figures.Select(f => f.damage));
        int sum = Figure.Figures.Sum(f => f.damage);
        Assert.EndsWith("scoreText: TOTAL:\\n" + sum, tally.Split('\n').Last(l => l.StartsWith("scoreText")));
        Assert.Contains("outcomeText: PASSED!\\n<NEXT LEVEL>", tally);
        Assert.True(sum > 2400);
        Run("wait 1");
        Assert.InRange(CanvasManager.Instance.minimumContainer.rectTransform.localPosition.y, 0, 1);
        Assert.Equal(4, Figure.Figures.Count);
        Run("wait 2");
        // After a pass, the walls grow to 1.5 times their size, the figures are cleared and 16
        // final dots appear.
        Assert.Equal(1.5f, Walls.Instance.transform.localScale.x, 2);
        Assert.Empty(Figure.Figures);
        Assert.Equal(16, Count("finalDotPrefab"));
    }

    [Fact]
    public void TallyEqualToMinimumFails()
    {
        FinishWith(2400);
        Assert.Equal("FAILED!\n<RESTART LEVEL>", CanvasManager.Instance.outcomeText.text);
        FinishWith(2401);
        Assert.Equal("PASSED!\n<NEXT LEVEL>", CanvasManager.Instance.outcomeText.text);
    }

    [Fact]
    public void OutcomeLoadsNextLevelAfterPassAndRestartsAfterFailure()
    {
        FinishWith(2401);
        Assert.Contains("levelText: LEVEL 2", Run("click Outcome", "wait 2.1"));
        // FinishWith goes back through the menu into level 1, so it can follow another level.
        FinishWith(2400);
        Run("click Outcome");
        // The click clears the dots and the results screen at once, before the new intro.
        Assert.Equal(0, Count("dotPrefab"));
        Assert.Equal(0, Count("resultsScreen"));
        string again = Run("wait 2.1");
        Assert.Contains("sliceText: SLICES: 2", again);
        Assert.Equal("LEVEL 1", CanvasManager.Instance.levelText.text);
    }

    [Fact]
    public void RestartAfterPassStartsTheLevelOver()
    {
        FinishWith(2401);
        Run("click Restart");
        Assert.Equal(0, Count("resultsScreen"));
        Assert.Equal(0, Count("dotPrefab") + Figure.Figures.Count);
        // The restarted level's border begins fully transparent.
        Assert.Equal(0, Colour(Host.Live(true).First(o => o.name == "Border").transform).a);
        string again = Run("wait 4");
        Assert.Contains("sliceText: SLICES: 2", again);
        Assert.Contains("scoreText: TOTAL:\\n0", again);
        Assert.Equal(1, Walls.Instance.transform.localScale.x);
        Assert.Equal(0, Count("finalDotPrefab"));
        Assert.Equal(3, Count("dotPrefab"));
    }

    [Fact]
    public void MenuButtonGoesBackToTheLevelMenu()
    {
        FinishWith(2400);
        string menu = Run("click Menu", "wait 0.1");
        Assert.Contains("Text: LV 10", menu);
        Assert.Equal(0, Count("GameManager"));
    }

    [Fact]
    public void NoNewGestureBeforeFiredSliceHasRecovered()
    {
        Level(1);
        SliceLine();
        // Right after a slice fires, a new press lays no cuts until the slice has recovered.
        Run("press 400 300");
        Assert.Equal(0, Count("cut"));
        Run("release", "wait 1.5", "press 400 300");
        Assert.Equal(3, Count("cut"));
    }

    [Fact]
    public void LevelScoresAndConfigsGrowFromTheFallback()
    {
        LevelConfig fallback = new LevelConfig { dots = 3, slices = 2, figures = 4, minimumScore = 0.5f };
        // 4800 × 4 figures gives the 19200 maximum, and half of 4800 gives the 2400 minimum.
        Assert.Equal(4800, fallback.NormalScore());
        Assert.Equal(19200, fallback.MaxScore());
        Assert.Equal(2400, fallback.MinScore());
        // 0.3333 × 4800 is about 1599.8, and the result shows it is rounded down.
        Assert.Equal(1599, new LevelConfig { dots = 3, slices = 2, figures = 4, minimumScore = 0.3333f }.MinScore());
        Program.Start("Menu");
        LevelConfig previous = fallback;
        // The loop runs up to and including levelNum.
        for (int index = 0; index <= LevelData.Instance.levelNum; index++)
        {
            LevelButton.LoadLevel(index);
            LevelConfig config = LevelData.Instance.CurrentLevelConfig();
            if (index == 0) Assert.Equal(fallback, config);
            else Assert.True(config.MinScore() > previous.MinScore());
            Assert.Equal(index >= 3, config.specialMoves);
            previous = config;
        }
    }
}
