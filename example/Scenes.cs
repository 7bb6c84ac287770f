/*
 * The three scenes, built in code. In Unity the scene files would hold these objects, their
 * serialized fields and their links; here the start hands the builders to SceneManager.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each builder only creates objects and sets fields. It runs while Engine.building is true, so no
/// Awake or OnEnable fires until Engine.Load enables everything once the builder returns.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The array position is the build index: 0 is MainMenuScene, 1 is GameScene and 2 is Sandbox,
    /// the numbers Engine.Load and the host's scene argument use.
    /// </summary>
    public static void Install() => SceneManager.builders = new Action[] { MainMenuScene, GameScene, Sandbox };

    /// <summary>
    /// Scene 0: the main menu.
    /// </summary>
    public static void MainMenuScene()
    {
        Camera cam = MakeCamera(0, 0, 5);
        GameObject main = new GameObject("MainCanvas");
        MainMenu menu = main.AddComponent<MainMenu>();
        // The click source shares its object with MainMenu, where Show finds it through
        // GetComponent and prints its volume, which starts at 0.8.
        AudioSource click = main.AddComponent<AudioSource>();
        click.clip = new AudioClip { name = "Click" };
        click.volume = 0.8f;
        menu.SettingsMenuCanvas = new GameObject("SettingsCanvas");
        // The settings canvas sits 20 units to the right of the main canvas at the origin, and
        // Show prints both positions.
        menu.SettingsMenuCanvas.transform.position = new Vector3(20, 0, 0);
        menu.SoundOn = Child("SoundOn", menu.SettingsMenuCanvas);
        menu.SoundOff = Child("SoundOff", menu.SettingsMenuCanvas);
        // SoundOff starts hidden, so only SoundOn is active at first.
        menu.SoundOff.SetActive(false);
        menu.scores = new getScore[3];
        // Makes three labels, HiScore1 to HiScore3, each given its Text before its getScore and a
        // GameType from 1 to 3.
        for (int i = 0; i < 3; i++)
        {
            GameObject label = Child("HiScore" + (i + 1), main);
            label.AddComponent<Text>();
            menu.scores[i] = label.AddComponent<getScore>();
            menu.scores[i].GameType = i + 1;
        }
        GameObject style = new GameObject("CanvasStyle");
        // Five swatches with BGcolorIndex 0 to 4, each linked to the menu through linkToMain; Set
        // reaches these fields even when they are private.
        for (int i = 0; i < 5; i++)
        {
            GameObject swatch = Child("Swatch" + i, style);
            swatch.AddComponent<Image>();
            SetMyBGColorMM s = swatch.AddComponent<SetMyBGColorMM>();
            Set(s, "linkToMain", menu);
            Set(s, "BGcolorIndex", i);
        }
        // cam and CanvasStyle are set by reflection as well, and Show reads CanvasStyle back
        // through Get to report whether it is open.
        Set(menu, "cam", cam);
        Set(menu, "CanvasStyle", style);
        new GameObject("Notifications").AddComponent<localNotifs>();
    }

    /// <summary>
    /// Scene 1: the game. The board's cells sit 1.1 apart from the origin; the camera shows 80
    /// pixels a unit, the board above and the tray below.
    /// </summary>
    public static void GameScene()
    {
        // The x of 4.95 equals the middle slot's x (1.65 + 3.3). An orthographic size of 12 is
        // half the view height, so around y 4.4 the camera shows y from -7.6 to 16.4, which takes
        // in the tray at y -3.
        Camera cam = MakeCamera(4.95f, 4.4f, 12);
        Material[] materials = new Material[7];
        // Seven block materials, Block0 to Block6, which go into GameMaster.Materialer in this
        // order.
        for (int i = 0; i < 7; i++) { materials[i] = new Material { name = "Block" + i }; }

        GameObject scoreObject = new GameObject("Score");
        Score score = scoreObject.AddComponent<Score>();
        score.ScoreText = Child("ScoreText", scoreObject).AddComponent<Text>();
        score.HiScoreText = Child("HiScoreText", scoreObject).AddComponent<Text>();

        // Prefabs are assets, so they never run Awake, Start or Update themselves; only the copies
        // Instantiate makes do.
        GameObject block = Engine.Prefab("Block");
        block.AddComponent<MeshRenderer>();
        block.AddComponent<Collider>();
        GameObject shape = Engine.Prefab("GOBlock");
        // The shape prefab carries the tag "shape" and a BlockContainer holding a new Shape, and
        // Clone copies the tag onto each instance.
        shape.tag = "shape";
        shape.AddComponent<BlockContainer>().shape = new Shape();

        GameObject netObject = new GameObject("Net");
        Net net = netObject.AddComponent<Net>();
        net.scoretracker = score;
        net.Beholder = Engine.Prefab("Cell");
        net.Beholder.AddComponent<Node>();
        // DebugText and ThinkCube are plain scene objects, so, unlike the prefabs, they are live
        // and their scripts run.
        net.DebugText = new GameObject("DebugText").AddComponent<Text>();
        net.thinkObject = new GameObject("ThinkCube").AddComponent<RotatingCube>();
        GameObject stone = Engine.Prefab("Stone");
        stone.AddComponent<MeshRenderer>();
        // The stone prefabs and the three stone materials go in by field name through Set, which
        // also reaches private fields.
        Set(net, "StoneMeshPrefab", stone);
        GameObject bomb = Engine.Prefab("StoneBomb");
        bomb.AddComponent<StoneDropper>();
        Set(net, "StoneBomb", bomb);
        GameObject stoneEnd = Engine.Prefab("StoneEnd");
        stoneEnd.AddComponent<TextMesh>().text = "+5";
        stoneEnd.AddComponent<ObstacleEnd>();
        Set(net, "StoneEnd", stoneEnd);
        Set(net, "StoneMaterials", new[] { new Material { name = "Stone3" }, new Material { name = "Stone2" }, new Material { name = "Stone1" } });

        GameObject tray = new GameObject("Tray");
        tray.transform.position = new Vector3(0, -3, 0);
        // The slots sit 3.3 apart at local x 1.65, 4.95 and 8.25, all at world y -3, and Show
        // names them Slot0 to Slot2.
        for (int i = 0; i < 3; i++) { Child("Slot" + i, tray).transform.localPosition = new Vector3(1.65f + 3.3f * i, 0, 0); }
        net.ShapeContainer = tray.transform;
        DragAndDrop drag = tray.AddComponent<DragAndDrop>();
        drag.OffsetScreenPercentage = 10;
        drag.LinkToBeholder = net;
        BottomContainerShapes bottom = tray.AddComponent<BottomContainerShapes>();
        bottom.GOBlock = shape;
        bottom.Ref_Net = net;
        bottom.block = block.transform;
        bottom.shapeOffset = new Vector3(0, -6, 0);

        GameObject menuCanvas = new GameObject("InGameMenuCanvas");
        // At y 30 the in-game menu canvas lies above the y range from -7.6 to 16.4 that the camera
        // shows; Show prints its position so a move can be seen.
        menuCanvas.transform.position = new Vector3(5, 30, -1);
        GameOverScript gameOver = tray.AddComponent<GameOverScript>();
        // GameOver hangs under the menu canvas at local (-12, -3, 0), which with the canvas at (5,
        // 30, -1) puts it at world (-7, 27, -1). Show counts its children and leaves it out of the
        // panel list.
        gameOver.GameOver = Child("GameOver", menuCanvas).transform;
        gameOver.GameOver.localPosition = new Vector3(-12, -3, 0);
        gameOver.darkMaterial = new Material { name = "Dark", color = new Color(0.1f, 0.1f, 0.1f) };

        GameObject masterObject = new GameObject("GameMaster");
        GameMaster master = masterObject.AddComponent<GameMaster>();
        // Two AudioSources share one object; sfxManager is added first, so
        // GetComponent<AudioSource> on this object returns it.
        master.sfxManager = masterObject.AddComponent<AudioSource>();
        master.soundManager = masterObject.AddComponent<AudioSource>();
        masterObject.AddComponent<ScreenshotUtility>();
        master.Materialer.AddRange(materials);
        // Seven clips whose list positions follow this order, from Wrong at 0 to Stone at 6.
        foreach (string clip in new[] { "Wrong", "Clip1", "Blop", "Clear", "Clip4", "Clip5", "Stone" }) { master.sound.Add(new AudioClip { name = clip }); }
        // A MainMenu made with new and attached to no object serves only to read its BG_Colors, so
        // the game gets the same list the menu has.
        master.BG_Colors = new MainMenu().BG_Colors;
        master.linkToInGameUI = drag;
        master.InGameMenuCanvas = menuCanvas;
        master.InMenu_GameOn = Child("InMenu_GameOn", menuCanvas);
        master.InMenu_GameOver = Child("InMenu_GameOver", menuCanvas);
        master.inGameMenuPanel = Child("inGameMenuPanel", menuCanvas);
        master.inGameMenuPanelBtm = Child("inGameMenuPanelBtm", menuCanvas);
        // The game-over panel and the lower panel start hidden, and Show lists only the active
        // panels.
        master.InMenu_GameOver.SetActive(false);
        master.inGameMenuPanelBtm.SetActive(false);
        master.GameOverImage = Child("GameOverImage", menuCanvas);

        GameObject style = new GameObject("CanvasStyle");
        for (int i = 0; i < 5; i++)
        {
            GameObject swatch = Child("Swatch" + i, style);
            swatch.AddComponent<Image>();
            Set(swatch.AddComponent<SetMyBGColor>(), "BGcolorIndex", i);
        }
        GameObject share = new GameObject("CanvasShare");
        // The share canvas starts inactive, so neither it nor its two Texts are live until
        // something activates it.
        share.SetActive(false);
        Set(master, "shareScore", Child("shareScore", share).AddComponent<Text>());
        Set(master, "shareMode", Child("shareMode", share).AddComponent<Text>());
        Set(master, "ref2CanvasShare", share);
        Set(master, "scoreController", score);
        Set(master, "link2Nettet", net);
        Set(master, "CanvasStyle", style);
        Set(master, "cam", cam);
    }

    /// <summary>
    /// Scene 2: the scripts that no game scene holds.
    /// </summary>
    public static void Sandbox()
    {
        MakeCamera(0, 0, 5);
        Basics basics = new GameObject("Basics").AddComponent<Basics>();
        basics.cubeA = new GameObject("cubeA").transform;
        basics.cubeB = new GameObject("cubeB").transform;
        basics.cubeB.position = new Vector3(0, -2, 0);
        Sequences sequences = new GameObject("Sequences").AddComponent<Sequences>();
        sequences.target = new GameObject("target").transform;
        GameObject cubes = new GameObject("cubes");
        cubetestDelete turner = cubes.AddComponent<cubetestDelete>();
        turner.sphere = new GameObject("sphere").transform;
        turner.sphere.position = new Vector3(0, 0, 3);
        turner.CenterCube = Child("CenterCube", cubes).transform;
        // SideCube is a second child of cubes, 2 units right and 1 up from it, with no script of
        // its own.
        Child("SideCube", cubes).transform.localPosition = new Vector3(2, 1, 0);
        GameObject eye = new GameObject("EyeButton");
        eye.transform.position = new Vector3(1, 2, 0);
        eye.AddComponent<Collider>();
        // EyeButton carries both a 3D and a 2D collider at world (1, 2, 0).
        eye.AddComponent<Collider2D>();
        eye.AddComponent<EyeButton>();
    }

    static Camera MakeCamera(float x, float y, float size)
    {
        // The MainCamera tag is the one Unity's Camera.main looks for; each builder makes exactly
        // one such camera.
        GameObject g = new GameObject("Main Camera") { tag = "MainCamera" };
        // A z of -10 puts the camera in front of the objects at z 0, looking toward positive z.
        g.transform.position = new Vector3(x, y, -10);
        Camera cam = g.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject g = new GameObject(name);
        // Passing false keeps the new child's local values, so its local position of zero places
        // it exactly on its parent.
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    // Serialized fields, private ones too, as the scene file would set them.
    public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);
    public static object Get(object target, string field) => Field(target, field).GetValue(target);
    /// <summary>
    /// The field must be found on the object's runtime type. A private field declared in a base
    /// class is not found, and a missing field gives null, so Set and Get then throw.
    /// </summary>
    static FieldInfo Field(object target, string field) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
}
