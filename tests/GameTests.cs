/*
 * The game scene (scene 1), played through the start: buttons, mouse drags and frames.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Looked up on each read rather than stored, so after Game or a restart it reaches the Score
    /// of the scene that is current then.
    /// </summary>
    static Score Points => Find<Score>();

    /// <summary>
    /// Reads a GameMaster field by its name through Scenes.Get, as the tests do for shareMode and
    /// shareScore; the cast fails if the field holds anything but a GameObject.
    /// </summary>
    static GameObject Canvas(GameMaster gm, string field) => (GameObject)Scenes.Get(gm, field);

    // Nine 3 x 3 squares fill columns and rows 0 to 8: no line is full, and no square fits.
    string NineSquares() => string.Concat(new[] { 1, 4, 7 }.SelectMany(y => new[] { 1, 4, 7 }.Select(x => Drag(x, y))));

    /// <summary>
    /// Drops at each x from 0 to 9 on row y except skip, and returns what the drops print;
    /// FillRow(0, 0) drops at (1, 0) to (9, 0), leaving (0, 0) for a later drop.
    /// </summary>
    string FillRow(int y, int skip) => string.Concat(Enumerable.Range(0, 10).Where(x => x != skip).Select(x => Drag(x, y)));

    /// <summary>
    /// Each row gives a mode, its share label, whether the tray refills after every drop, and its
    /// stone interval: 10 for mode 2, 0 for the others.
    /// </summary>
    [Theory]
    [InlineData(1, "Original mode", false, 0)]
    [InlineData(2, "Stoned mode", true, 10)]
    [InlineData(3, "Arcade mode", true, 0)]
    public void ModeSetsRefillsStonesAndShareLabel(int mode, string label, bool refillEveryTime, int stoneInterval)
    {
        GameMaster gm = Game(mode);
        Assert.Equal((label, refillEveryTime, stoneInterval), (((Text)Scenes.Get(gm, "shareMode")).text, gm.linkToInGameUI.GetComponent<BottomContainerShapes>().SpawnEveryTime, (int)Scenes.Get(gm, "stoneInterval")));
    }

    [Fact]
    public void SavedSoundSettingAndStylePackAreApplied()
    {
        // The preferences are written before Game so the scene reads them as it loads; sound 1
        // should give both sources volume 0.7, and style 2 the background BG_Colors[2] and a red
        // second material.
        PlayerPrefs.SetInt("sound", 1);
        PlayerPrefs.SetInt("styleIndex", 2);
        GameMaster gm = Game(1);
        Assert.Equal((0.7f, 0.7f, gm.BG_Colors[2], new Color(1, 0, 0)), (gm.sfxManager.volume, gm.soundManager.volume, Camera.main.backgroundColor, gm.Materialer[1].color));
        PlayerPrefs.SetInt("sound", 0);
        // Loading again with sound 0 checks that the setting is read anew at each load.
        gm = Game(1);
        Assert.Equal((0f, 0f), (gm.sfxManager.volume, gm.soundManager.volume));
    }

    [Fact]
    public void BoardHasTenByTenCellsSpacedOnePointOneApart()
    {
        Game(1);
        Assert.Equal(100, Board.transform.childCount);
        // Nettet is indexed column first: cell [x][y] sits at (1.1 x, 1.1 (y + 1)), so [9][9] is
        // at (9.9, 11); the tuple compares each Vector3 through its tolerant ==, which absorbs the
        // float error of 9 * 1.1.
        Assert.Equal((new Vector3(0, 1.1f, 0), new Vector3(1.1f, 1.1f, 0), new Vector3(9.9f, 11f, 0)), (Board.Nettet[0][0].transform.position, Board.Nettet[1][0].transform.position, Board.Nettet[9][9].transform.position));
    }

    [Fact]
    public void TrayDealsThreeShrunkShapesThatSlideIn()
    {
        PlayerPrefs.SetInt("CurrentGame", 1);
        // Scene 1 is loaded directly rather than through Game so the first deal can be watched
        // before it settles: after 0.1 s each shape is still over a unit below its slot.
        Engine.Load(1);
        Run("wait 0.1");
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(Slot(i).GetChild(0).position.y < Slot(i).position.y - 1));
        Run("wait 1");
        // After another second each shape should rest on its slot at two thirds size, with one
        // child per block, a kind from 0 to 18 inclusive, and one shared material used as the same
        // instance by every block.
        foreach (Transform slot in Board.ShapeContainer)
        {
            BlockContainer shape = slot.GetChild(0).GetComponent<BlockContainer>();
            Assert.Equal((slot.position, Vector3.one / 1.5f, shape.shape.Blocks.Count), (shape.transform.position, shape.transform.localScale, shape.transform.childCount));
            Assert.InRange(shape.shape.TypeIdNumber, 0, 18);
            Assert.Contains(shape.shape.mat, GameMaster.GM.Materialer);
            Assert.All(shape.transform.Cast<Transform>(), b => Assert.Same(shape.shape.mat, b.GetComponent<MeshRenderer>().material));
        }
        // The older twin, ShapeSpawner, puts a shape with its blocks on each slot of its first child.
        BottomContainerShapes bottom = Find<BottomContainerShapes>();
        // The block prefab fields are copied from the scene's BottomContainerShapes so both
        // spawners build from the same block.
        ShapeSpawner twin = new GameObject("Twin").AddComponent<ShapeSpawner>();
        (twin.GOBlock, twin.block) = (bottom.GOBlock, bottom.block);
        Transform at = Scenes.Child("Slot", Scenes.Child("Slots", twin.gameObject)).transform;
        at.position = new Vector3(2, -3, 0);
        Run("wait 0.1");
        Transform spawned = at.GetChild(0);
        // The root is prepended to both lists so one comparison checks that it sits on the slot
        // and that each block sits at the slot plus its unscaled Blocks offset.
        Assert.Equal(spawned.GetComponent<BlockContainer>().shape.Blocks.Select(b => at.position + (Vector3)b).Prepend(at.position), spawned.Cast<Transform>().Select(b => b.position).Prepend(spawned.position));
    }

    [Fact]
    public void ShapeDroppedWhereItFitsLandsAndScores()
    {
        Game(1, 18);
        // The shape should play Blop, fill exactly the four cells (4, 4) to (5, 5), put each block
        // on its cell at full world scale after its tray shrinking, and score 4, one point per
        // cell.
        Assert.Contains("sound Blop", Drag(4, 4));
        Assert.Equal(new[] { 1, 1, 1, 1, -1 }, new[] { Cell(4, 4), Cell(5, 4), Cell(4, 5), Cell(5, 5), Cell(6, 4) }.Select(n => n.nodeType));
        Assert.Equal((Board.Nettet[5][5].transform.position, Vector3.one), (Cell(5, 5).currentContents.position, Cell(5, 5).currentContents.lossyScale));
        Assert.Equal("4", Points.ScoreText.text);
    }

    [Fact]
    public void TrayRefillsAtOnceInStonedAndArcadeButOnlyWhenEmptyInOriginal()
    {
        foreach (int mode in new[] { 2, 3 })
        {
            Game(mode, 0);
            Drag(0, 0);
            Assert.Equal(1, Slot(0).childCount);
        }
        // In mode 1, unlike modes 2 and 3, emptied slots stay empty until the third drop empties
        // the tray, and then all three are dealt again.
        Game(1, 0);
        Drag(0, 0);
        Drag(1, 0);
        Assert.Equal(new[] { 0, 0, 1 }, Enumerable.Range(0, 3).Select(i => Slot(i).childCount));
        Drag(2, 0);
        Assert.Equal(new[] { 1, 1, 1 }, Enumerable.Range(0, 3).Select(i => Slot(i).childCount));
    }

    [Fact]
    public void RefusedDropReturnsToTheTrayAtTraySize()
    {
        Game(1, 18);
        // This drop fills (0, 0) to (1, 1), so the next drop at (1, 1) overlaps it and must be
        // refused, leaving the shape at its tray position and size.
        Drag(0, 0);
        Transform shape = Slot(1).GetChild(0);
        Vector3 at = shape.position, size = shape.localScale;
        Assert.Contains("sound Wrong", Drag(1, 1));
        Assert.Equal((at, size), (shape.position, shape.localScale));
        // A refusal with the screen point (1000, 1850) also passed to Drag must leave the shape,
        // the score of 4 and cell (1, 2) unchanged.
        Assert.Contains("sound Wrong", Drag(0, 0, new Vector3(1000, 1850, 0)));
        Assert.Equal((at, size, "4", -1), (shape.position, shape.localScale, Points.ScoreText.text, Cell(1, 2).nodeType));
    }

    [Fact]
    public void FullRowAndColumnAreClearedWithRisingPitch()
    {
        GameMaster gm = Game(3, 7);
        // With one point per cell dropped and one per cell cleared, as the other tests count, 20
        // is ten cells dropped plus ten cleared.
        Drag(2, 0);
        string cleared = Drag(7, 0);
        Assert.All(Enumerable.Range(0, 10), x => Assert.Equal(-1, Cell(x, 0).nodeType));
        Assert.Equal(("20", 1f), (Points.ScoreText.text, gm.sfxManager.pitch));
        // The Clear sound at pitch 1.10 must print before the one at 2.59, so pitch rises through
        // a clear, and the source is back at pitch 1 afterwards.
        Assert.True(cleared.IndexOf("sound Clear volume 0.0 pitch 1.10") < cleared.IndexOf("sound Clear volume 0.0 pitch 2.59"));
        Game(3, 8);
        Drag(0, 2);
        Drag(0, 7);
        Assert.All(Enumerable.Range(0, 10), y => Assert.Equal(-1, Cell(0, y).nodeType));
        Assert.Equal("20", Points.ScoreText.text);
        // One drop fills row 0 and column 0: their shared cell is cleared, and scored, once.
        Game(3, 0);
        // 9 + 9 + 1 = 19 single-cell drops and 10 + 10 - 1 = 19 cleared cells give 38; counting
        // the shared cell (0, 0) twice would give 39.
        FillRow(0, 0);
        string.Concat(Enumerable.Range(1, 9).Select(y => Drag(0, y)));
        Drag(0, 0);
        Assert.Equal("38", Points.ScoreText.text);
    }

    [Fact]
    public void StonedModeDropsAStoneEveryTenthShape()
    {
        Game(2, 0);
        // The drops go down the diagonal so no line fills and clears.
        string printed = string.Concat(Enumerable.Range(0, 9).Select(i => Drag(i, i)));
        Assert.DoesNotContain("sound Stone", printed);
        Assert.Contains("sound Stone", Drag(9, 9));
        // Single demands exactly one cell of type 3; the stone should have 3 hits left and the
        // first StoneMaterials look.
        Node stone = Board.Nettet.SelectMany(c => c).Select(c => c.GetComponent<Node>()).Single(n => n.nodeType == 3);
        Assert.Equal((3, ((Material[])Scenes.Get(Board, "StoneMaterials"))[0]), (stone.nodeHits, stone.currentContents.GetComponent<MeshRenderer>().material));
    }

    [Fact]
    public void StoneLosesAHitInEachClearedLineAndBreaksForFivePoints()
    {
        Game(1, 0);
        Board.InsertObstacleASAP(0);
        Run("wait 0.1");
        // Cell takes i / 10 and i % 10, so index 37 gives x 3, y 7.
        int at = Enumerable.Range(0, 100).Single(i => Cell(i / 10, i % 10).nodeType == 3), x = at / 10, y = at % 10;
        Material[] looks = (Material[])Scenes.Get(Board, "StoneMaterials");
        Transform stone = Cell(x, y).currentContents;
        FillRow(y, x);
        // Filling the rest of the stone's row takes one hit off, switches its look, and scores 18:
        // nine dropped plus nine cleared, the stone not among them.
        Assert.Equal((2, looks[1], 18), (Cell(x, y).nodeHits, stone.GetComponent<MeshRenderer>().material, Points.GetScore()));
        string.Concat(Enumerable.Range(0, 10).Where(j => j != y).Select(j => Drag(x, j)));
        Assert.Equal((1, looks[2], 36), (Cell(x, y).nodeHits, stone.GetComponent<MeshRenderer>().material, Points.GetScore()));
        Assert.Contains("sound Stone", FillRow(y, x));
        // The third line breaks the stone: its cell is empty, its destroyed Transform compares
        // equal to null, and five points are added for it.
        Assert.Equal((-1, true, 36 + 9 + 9 + 5), (Cell(x, y).nodeType, stone == null, Points.GetScore()));
    }

    [Fact]
    public void NoRoomLeftEndsTheGameWithTheMessageAndAnAd()
    {
        GameMaster gm = Game(1, 13);
        string printed = NineSquares() + Run("wait 2");
        // The nine squares score 81 and leave no room; after the wait HiScore1 holds 81, the menu
        // shows its game-over and bottom panels, and dragging is off.
        Assert.Equal((81, new Vector3(5, 5, -1), true, false, true, false), (PlayerPrefs.GetInt("HiScore1"), gm.InGameMenuCanvas.transform.position, gm.InMenu_GameOver.activeSelf, gm.InMenu_GameOn.activeSelf, gm.inGameMenuPanelBtm.activeSelf, gm.linkToInGameUI.DragActive));
        Transform message = gm.linkToInGameUI.GetComponent<GameOverScript>().GameOver;
        Assert.Contains("ad shown", printed);
        Assert.Equal((22 * 15 + 104, 1), (message.childCount, PlayerPrefs.GetInt("AdNumber")));
        // After game over neither Escape nor a style pick resumes: the menu stays at (5, 5, -1)
        // and dragging stays off.
        Run("key Escape", "press GameMaster.SetMaterialColor 1", "wait 1");
        Assert.Equal((new Vector3(5, 5, -1), false), (gm.InGameMenuCanvas.transform.position, gm.linkToInGameUI.DragActive));
    }

    [Fact]
    public void HighScoreIsShownUpdatedAtOnceAndSavedOnlyWhenBeaten()
    {
        PlayerPrefs.SetInt("HiScore1", 100);
        PlayerPrefs.SetInt("HiScore2", 5);
        Game(2, 18);
        Drag(0, 0);
        Assert.Equal(("4", "5"), (Points.ScoreText.text, Points.HiScoreText.text));
        Drag(2, 0);
        // At 8 the high score label updates at once, but HiScore2 still holds 5 then.
        Assert.Equal(("8", "8", 5), (Points.ScoreText.text, Points.HiScoreText.text, PlayerPrefs.GetInt("HiScore2")));
        Game(1, 13);
        NineSquares();
        // A mode 1 score of 81, below the saved 100, leaves both the label and HiScore1 at 100.
        Assert.Equal(("81", "100", 100), (Points.ScoreText.text, Points.HiScoreText.text, PlayerPrefs.GetInt("HiScore1")));
    }

    [Fact]
    public void MenuSlidesInByEscapeOrButtonAndResumesOnlyWhenAsked()
    {
        GameMaster gm = Game(1);
        Run("key Escape", "wait 1");
        Assert.Equal((new Vector3(5, 5, -1), false, true, false), (gm.InGameMenuCanvas.transform.position, gm.linkToInGameUI.DragActive, gm.InMenu_GameOn.activeSelf, gm.inGameMenuPanelBtm.activeSelf));
        Run("key Escape", "wait 1");
        Assert.Equal((new Vector3(5, 30, -1), true), (gm.InGameMenuCanvas.transform.position, gm.linkToInGameUI.DragActive));
        // Hiding with false moves the menu away but leaves dragging off; only HideInGameMenu true
        // turns it on, at once.
        Run("press GameMaster.ShowInGameMenu false", "wait 1", "press GameMaster.HideInGameMenu false", "wait 1");
        Assert.Equal((new Vector3(5, 30, -1), false), (gm.InGameMenuCanvas.transform.position, gm.linkToInGameUI.DragActive));
        Run("press GameMaster.HideInGameMenu true");
        Assert.True(gm.linkToInGameUI.DragActive);
    }

    [Fact]
    public void ReplayRestartsTheModeAndExitShowsTheSavedHighScore()
    {
        PlayerPrefs.SetInt("HiScore3", 42);
        GameMaster gm = Game(3, 18);
        Drag(0, 0);
        Run("press GameMaster.RestartGame", "wait 1");
        Assert.Equal((1, "0", "Arcade mode"), (SceneManager.GetActiveScene().buildIndex, Points.ScoreText.text, ((Text)Scenes.Get(GameMaster.GM, "shareMode")).text));
        // The old GameMaster is destroyed and GM points to the reloaded scene's.
        Assert.True(gm == null && GameMaster.GM == Find<GameMaster>());
        Assert.Contains("sound Blop", Drag(4, 4));
        Run("press GameMaster.LoadMainMenu");
        // The main menu's third score, for mode 3, shows the saved 42 after a space.
        Assert.Equal((0, " 42"), (SceneManager.GetActiveScene().buildIndex, Find<MainMenu>().scores[2].GetComponent<Text>().text));
    }

    [Fact]
    public void StylePackRecoloursTheSharedMaterialsAndResumes()
    {
        GameMaster gm = Game(1);
        Run("press GameMaster.ShowStyleMenu", "press GameMaster.ShowCanvasStyle", "wait 1");
        Assert.Equal((new Vector3(5, 5, -1), false), (gm.InGameMenuCanvas.transform.position, gm.linkToInGameUI.DragActive));
        // The Images found must carry BG_Colors in the same number and order.
        Assert.Equal(gm.BG_Colors, UnityEngine.Object.FindObjectsOfType<Image>().Select(i => i.color));
        Run("press GameMaster.SetMaterialColor 4", "wait 1");
        Assert.Equal((new Color(204 / 255f, 1, 1), new Color(102 / 255f, 51 / 255f, 204 / 255f), gm.BG_Colors[4], 4), (gm.Materialer[0].color, gm.Materialer[1].color, Camera.main.backgroundColor, PlayerPrefs.GetInt("styleIndex")));
        Assert.Equal((false, true, new Vector3(5, 30, -1)), (Canvas(gm, "CanvasStyle").activeSelf, gm.linkToInGameUI.DragActive, gm.InGameMenuCanvas.transform.position));
    }

    [Fact]
    public void ShareSavesACroppedScreenshotAndSendsIt()
    {
        GameMaster gm = Game(2, 18);
        Drag(0, 0);
        // The share screen replaces the game-over image and panel at once; the screenshot is
        // checked only after the wait.
        string printed = Run("press GameMaster.ShareThisScore");
        Assert.Equal((false, false, true, "4 points!"), (gm.GameOverImage.activeSelf, gm.inGameMenuPanel.activeSelf, Canvas(gm, "ref2CanvasShare").activeSelf, ((Text)Scenes.Get(gm, "shareScore")).text));
        printed += Run("wait 0.1");
        string shot = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screenshots")).Single();
        Assert.Matches(@"scr\d{4}-\d\d-\d\d-\d{6}\.png$", shot);
        byte[] png = File.ReadAllBytes(shot);
        // A PNG's IHDR chunk starts at byte 8, so its big-endian width is at bytes 16 to 19 and
        // height at 20 to 23.
        Assert.Equal((400, 462), (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]));
        Assert.Contains("android android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", printed);
        Assert.Contains("startActivity(android.content.Intent)", printed);
        Assert.Equal((true, true, false), (gm.GameOverImage.activeSelf, gm.inGameMenuPanel.activeSelf, Canvas(gm, "ref2CanvasShare").activeSelf));
    }

    [Fact]
    public void EyeHidesThenShowsTheGameOverImageAndPanel()
    {
        GameMaster gm = Game(1);
        // Each press of EyeButton flips both the game-over image and the menu panel.
        Run("press GameMaster.EyeButton");
        Assert.Equal((false, false), (gm.GameOverImage.activeSelf, gm.inGameMenuPanel.activeSelf));
        Run("press GameMaster.EyeButton");
        Assert.Equal((true, true), (gm.GameOverImage.activeSelf, gm.inGameMenuPanel.activeSelf));
    }
}
