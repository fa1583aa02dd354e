// Builds the Menu and Level scenes and their prefabs in code, as the engine's scene files would
// hold them: each object named after the field that holds it, with blank sprites.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Must run before SceneManager.LoadScene, since Host.EndFrame looks the scene up by name in
    /// what was registered here.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Menu", Menu);
        Host.AddScene("Level", Level);
    }

    static GameObject Make(string name, Transform parent = null)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        return made;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Button Button(string name, Transform parent, System.Action call)
    {
        Button button = Add<Button>(name, parent);
        button.onClick.AddListener(call);
        return button;
    }

    static void Menu()
    {
        Add<Camera>("Main Camera").orthographicSize = 6;
        // Its own Awake keeps this object across loads, so it is still live in the Level scene.
        Add<LevelData>("LevelData");
        MenuManager menu = Add<MenuManager>("Canvas");
        menu.levelContainer = Make("levelContainer", menu.transform).transform;
        LevelButton levelButton = Add<LevelButton>("levelButton");
        // The listener is bound to this prefab's LevelButton; Host.Copy gives the click event of
        // each copy to its Copy together with the map of copied parts.
        levelButton.gameObject.AddComponent<Button>().onClick.AddListener(levelButton.LoadLevel);
        // The label child; Program's click command can match a copied button by this text.
        Add<Text>("Text", levelButton.transform);
        // The object stays in Host.objects but is left out of Live and is not woken with the
        // scene; copies of it are made later.
        menu.levelButton = Host.Prefab(levelButton.gameObject);
    }

    /// <summary>
    /// An object with a sprite of that colour and a body; a gravity scale of 0 keeps it floating.
    /// </summary>
    static GameObject Body(string name, Color color, float gravityScale)
    {
        GameObject body = Add<SpriteRenderer>(name).gameObject;
        body.GetComponent<SpriteRenderer>().color = color;
        body.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        return body;
    }

    static void Level()
    {
        // 6 units up and down from the centre take in the hexagon of walls, 4.9 from the centre.
        Add<Camera>("Main Camera").orthographicSize = 6;

        GameManager manager = Add<GameManager>("GameManager");
        // Spawner shares the object with GameManager.
        Spawner spawner = manager.gameObject.AddComponent<Spawner>();
        GameObject dot = Body("dotPrefab", Color.white, 0);
        dot.AddComponent<CircleCollider2D>().radius = 0.25f;
        dot.AddComponent<Dot>();
        // The child belongs to the dot prefab, since a prefab's children are out of the scene too.
        Add<SpriteRenderer>("cut", dot.transform);
        spawner.dotPrefab = Host.Prefab(dot);
        spawner.figurePrefabs = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Circles and boxes about 2 units across, so a cut through the middle is a super cut.
            GameObject figure = Body("figure" + i, Color.white, 0);
            figure.layer = LayerMask.NameToLayer("FIGURE");
            figure.AddComponent<Figure>();
            // Even i gives circles of radius 1 and 1.2, odd i gives boxes 2.1 and 2.3 wide, all 2
            // high.
            if (i % 2 == 0) figure.AddComponent<CircleCollider2D>().radius = 1 + i * 0.1f;
            else figure.AddComponent<BoxCollider2D>().size = new Vector2(2 + i * 0.1f, 2);
            spawner.figurePrefabs[i] = Host.Prefab(figure);
        }
        spawner.brush = Host.Prefab(Add<SpriteRenderer>("brush").gameObject);
        SpriteRenderer superBrush = Add<SpriteRenderer>("superBrush");
        superBrush.color = Color.red;
        spawner.superBrush = Host.Prefab(superBrush.gameObject);
        // Gravity 1 makes this dot fall, while the plain dot keeps gravity 0 and floats.
        spawner.finalDotPrefab = Host.Prefab(Body("finalDotPrefab", Color.white, 1));

        Walls walls = Add<Walls>("Walls");
        GameObject wall = Add<SpriteRenderer>("wall").gameObject;
        // The WALL tag is set before the object becomes a prefab, and Host's copy carries tags
        // over.
        wall.tag = "WALL";
        // Long enough to meet its neighbours at the hexagon's corners.
        wall.AddComponent<BoxCollider2D>().size = new Vector2(6.4f, 1);
        walls.wall = Host.Prefab(wall);

        Transform cursor = Add<Cursor>("Cursor").transform;
        Add<SpriteRenderer>("Border", cursor);
        Add<SpriteRenderer>("Orientation", cursor);

        // Look reports the vertex count of this MeshFilter's mesh.
        Add<Slicer>("Slicer").gameObject.AddComponent<MeshFilter>();

        CanvasManager canvas = Add<CanvasManager>("Canvas");
        Transform hud = canvas.transform;
        canvas.levelText = Add<Text>("levelText", hud);
        canvas.scoreText = Add<Text>("scoreText", hud);
        canvas.oneScore = Add<Text>("oneScore", hud);
        canvas.sliceText = Add<Text>("sliceText", hud);
        canvas.sliceType = Add<Image>("sliceType", hud);
        canvas.sliceTypeSprites = new Sprite[3];
        // Each sprite is named after the SliceType value of its index, so Look prints the slice
        // type by name.
        for (int i = 0; i < 3; i++) canvas.sliceTypeSprites[i] = new Sprite { name = ((SliceType)i).ToString() };
        canvas.resultsScreen = Make("resultsScreen", hud).transform;
        canvas.minimumContainer = Add<Image>("minimumContainer", canvas.resultsScreen);
        canvas.minimumScoreText = Add<Text>("minimumScoreText", canvas.minimumContainer.transform);
        canvas.outcomeContainer = Add<Image>("outcomeContainer", canvas.resultsScreen);
        // Its label is outcomeText, so this button can be clicked by that text.
        Button outcome = Button("Outcome", canvas.outcomeContainer.transform, canvas.Outcome);
        canvas.outcomeText = Add<Text>("outcomeText", outcome.transform);
        canvas.highScoreText = Add<Text>("highScoreText", canvas.resultsScreen);
        // Restart and Menu have no Text child and can only be clicked by object name.
        Button("Restart", canvas.resultsScreen, canvas.Restart);
        Button("Menu", canvas.resultsScreen, canvas.ToMenu);
        // Hidden, so Program's click command cannot reach its buttons until the screen is shown,
        // though its texts are still reported.
        canvas.resultsScreen.gameObject.SetActive(false);
    }
}
