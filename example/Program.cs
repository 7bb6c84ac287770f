/*
 * The start: plays the host's part. It loads scene 0, or the one given, then reads the user's
 * input from standard input, one command a line, and runs the frames:
 *   press Type.Method [n]   a UI button: calls that public method of the scene's Type
 *   down X Y, move X Y, up X Y   the mouse in screen pixels, each then one frame
 *   key Escape, wait SECONDS, show
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Install();
        Engine.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while ((line = Console.ReadLine()) != null) { Run(line); }
    }

    public static void Run(string line)
    {
        // Splitting drops empty entries, so a blank line gives no words and FirstOrDefault returns
        // null, which the first case ignores. A command word given without the arguments it reads
        // throws from the array index.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case null:
                break;
            case "press":
                // The third word, when present, becomes the single argument. One frame then runs
                // so that anything the call starts or destroys takes effect before the next
                // command.
                Press(w[1], w.ElementAtOrDefault(2));
                Engine.Frame();
                break;
            case "down":
            case "move":
            case "up":
                // Each of the three sets the pointer and flags for one frame. Down raises the
                // press edge and sets holding, move keeps holding with no edge, and up raises the
                // release edge and clears holding. Engine.Frame clears both edges afterwards.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Input.mouseDown = w[0] == "down";
                Input.mouseUp = w[0] == "up";
                Input.mouseHeld = w[0] != "up";
                Engine.Frame();
                break;
            case "key":
                // The word must name a KeyCode member or Enum.Parse throws; the key counts as
                // pressed for this one frame only.
                Input.keyDown = Enum.Parse<KeyCode>(w[1]);
                Engine.Frame();
                break;
            case "wait":
                // Runs as many 1/60 s frames as the seconds cover, rounded: wait 0.5 runs 30
                // frames, wait 0.01 runs 1, and wait 0.005 runs none.
                Engine.Run(Number(w[1]));
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes a decimal point parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Looks up the type named before the dot in the assembly that holds GameMaster and takes the
    /// first component FindObjectOfType gives for it. It then picks that component's public method
    /// named after the dot, with one parameter when an argument was given and none otherwise.
    /// </summary>
    static void Press(string button, string arg)
    {
        string[] name = button.Split('.');
        Type type = typeof(GameMaster).Assembly.GetType(name[0]);
        UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        MethodInfo method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == name[1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null)
        {
            Console.WriteLine("no such button here: " + button);
            return;
        }
        // The argument string is converted to the method's parameter type, so "press Type.Method
        // 2" passes the int 2 to an int parameter; a value that cannot convert throws.
        method.Invoke(target, arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
    }

    /// <summary>
    /// What a player sees of the scene.
    /// </summary>
    public static string Show()
    {
        StringBuilder s = new StringBuilder($"scene {SceneManager.GetActiveScene().buildIndex}\n");
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) { s.Append($"text {t.name}: {t.text}\n"); }
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>()) { s.Append($"image {i.name}: {i.color}\n"); }
        Camera cam = Camera.main;
        s.Append($"camera {cam.backgroundColor}\n");
        MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        GameMaster master = UnityEngine.Object.FindObjectOfType<GameMaster>();
        // The report depends on which controller the scene holds: the main menu, the game, or
        // neither, as in the sandbox.
        if (menu != null)
        {
            s.Append($"main canvas at {menu.transform.position}, settings canvas at {menu.SettingsMenuCanvas.transform.position}\n");
            s.Append($"{(menu.SoundOn.activeSelf ? "SoundOn" : "")}{(menu.SoundOff.activeSelf ? "SoundOff" : "")}, volume {menu.GetComponent<AudioSource>().volume:0.0}\n");
            s.Append($"style canvas {Open(Scenes.Get(menu, "CanvasStyle"))}\n");
        }
        else if (master != null)
        {
            Net net = UnityEngine.Object.FindObjectOfType<Net>();
            // Rows print from the highest y down, so the board reads as it looks on screen, with x
            // running left to right.
            for (int y = Net.BeholderePerRaekke - 1; y >= 0; y--)
            {
                for (int x = 0; x < Net.BeholderePerRaekke; x++)
                {
                    Node node = net.Nettet[x][y]?.GetComponent<Node>();
                    // A missing cell or a nodeType of zero or less prints '.', type 3 prints its
                    // nodeHits as a character counted from '0', and any other type prints '#'; a
                    // count of 10 would give ':'.
                    s.Append(node == null || node.nodeType <= 0 ? '.' : node.nodeType == 3 ? (char)('0' + node.nodeHits) : '#');
                }
                s.Append('\n');
            }
            // Each child of ShapeContainer is a slot, and a filled slot holds its shape as its
            // first child.
            foreach (Transform slot in net.ShapeContainer)
            {
                BlockContainer shape = slot.childCount > 0 ? slot.GetChild(0).GetComponent<BlockContainer>() : null;
                // The block at the shape's centre: pressed there, the shape lands with it on the cell released over.
                s.Append(shape == null ? $"{slot.name} empty\n" : $"{slot.name} kind {shape.shape.TypeIdNumber}, {shape.transform.childCount} blocks, press at {Pixel(shape.transform.GetChild(shape.shape.Blocks.IndexOf(new Vector2(0, 0))).position)}\n");
            }
            Vector3 cell = net.Nettet[0][0].transform.position;
            // The pitch is the on-screen distance between two points AfstandMellemBeholdere apart
            // along x, with both ends rounded by Pixel before subtracting.
            s.Append($"cell (0, 0) at {Pixel(cell)}, pitch {Pixel(cell + new Vector3(net.AfstandMellemBeholdere, 0, 0)).x - Pixel(cell).x} px\n");
            s.Append($"menu canvas at {master.InGameMenuCanvas.transform.position}, showing:");
            // Lists the active direct children of the menu canvas by name, leaving out GameOver,
            // whose block count is printed on its own line further down.
            foreach (Transform panel in master.InGameMenuCanvas.transform) { s.Append(panel.gameObject.activeSelf && panel.name != "GameOver" ? " " + panel.name : ""); }
            s.Append($"\nstyle canvas {Open(Scenes.Get(master, "CanvasStyle"))}, share canvas {Open(Scenes.Get(master, "ref2CanvasShare"))}, DragActive {master.linkToInGameUI.DragActive}\n");
            s.Append($"materials {string.Join(" ", master.Materialer.Select(m => m.color))}\n");
            s.Append($"GameOver blocks {master.linkToInGameUI.GetComponent<GameOverScript>().GameOver.childCount}\n");
        }
        else
        {
            // With neither controller present, every live transform is dumped with its world
            // position, rotation and scale.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) { s.Append($"{t.name} at {t.position} rotation {t.eulerAngles} scale {t.localScale}\n"); }
        }
        return s.ToString();
    }

    /// <summary>
    /// The field is read by reflection and must hold a GameObject, or the cast throws.
    /// </summary>
    static string Open(object canvas) => ((GameObject)canvas).activeSelf ? "open" : "closed";

    static Vector2 Pixel(Vector3 world)
    {
        // Rounding to whole pixels gives coordinates that can be typed straight back as down, move
        // or up commands.
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector2(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));
    }
}
