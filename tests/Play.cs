/*
 * Shared setup: each test starts the scenes that the start builds, with its own temporary
 * persistentDataPath, and drives them through the start's commands.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "blockpuzzle-test-" + Guid.NewGuid());
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.persistentDataPath = folder;
        LocalNotification.scheduled.Clear();
        Scenes.Install();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(folder)) { Directory.Delete(folder, true); }
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Runs the start's commands and returns what they printed.
    /// </summary>
    protected string Run(params string[] lines)
    {
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        foreach (string line in lines) { Program.Run(line); }
        Console.SetOut(console);
        return printed.ToString();
    }

    /// <summary>
    /// Starts the game scene in a mode; shape, when given, is the only kind the tray deals.
    /// </summary>
    protected GameMaster Game(int mode, int shape = -1)
    {
        PlayerPrefs.SetInt("CurrentGame", mode);
        Engine.Load(1);
        GameMaster.GM.DebugShapes = shape;
        Run("wait 1");
        return GameMaster.GM;
    }

    protected static Net Board => Find<Net>();

    protected static Node Cell(int x, int y) => Board.Nettet[x][y].GetComponent<Node>();

    protected static Transform Slot(int slot) => Board.ShapeContainer.GetChild(slot);

    /// <summary>
    /// Drags the first shape in the tray so that its centre block lands on cell (x, y), as show
    /// tells a player: press on that block, release the lift below the cell's point.
    /// </summary>
    protected string Drag(int x, int y) => Drag(x, y, Camera.main.WorldToScreenPoint(Board.Nettet[x][y].transform.position) - new Vector3(0, 192, 0));

    protected string Drag(int x, int y, Vector3 to)
    {
        int slot = 0;
        while (Slot(slot).childCount == 0) { slot++; }
        BlockContainer shape = Slot(slot).GetChild(0).GetComponent<BlockContainer>();
        Vector3 from = Camera.main.WorldToScreenPoint(shape.transform.GetChild(shape.shape.Blocks.IndexOf(new Vector2(0, 0))).position);
        return Run($"down {from.x} {from.y}", $"move {to.x} {to.y}", $"up {to.x} {to.y}", "wait 2");
    }
}
