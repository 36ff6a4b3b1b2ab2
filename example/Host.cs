// Stands in for the Unity player on the phone: boots the persistent "Manager" object with the
// managers and a camera (the first scene's part), has Builder make scenes and prefabs, runs the
// frame loop in simulated time, and takes the player's touches and the Android side's messages as
// typed commands:
//   wait S                   run S simulated seconds
//   tap R C                  touch the pipe at board row R, column C
//   drag DX                  swipe the level pages by DX pixels
//   send OBJECT METHOD [ARG] what a button or the Android side does: GameObject.Find + SendMessage, ARG "" if left out
//   show                     print the screen
// Options: --seed N repeats a run's randomness; --data DIR keeps the saved data in DIR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        // A flag is read only when a value follows it, and ++i uses that value up. For "--seed 7
        // --data d", the seed is 7 and the data folder is d; unknown words are skipped and a
        // trailing flag is ignored.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--data")
                Application.persistentDataPath = args[++i];
        }
        Boot();
        string line;
        // Reads one command per line until the engine quits or input ends.
        while (!EngineLoop.quit && (line = Console.ReadLine()) != null)
            Execute(line);
    }

    public static void Boot()
    {
        Resources.loader = Builder.LoadPrefab;
        // Every scene load, the first one included, builds that scene's objects by name.
        SceneManager.sceneLoaded += (scene, mode) => Builder.BuildScene(scene.name);
        GameObject manager = new GameObject("Manager");
        // Stays inactive until every manager and the audio clips are added, then wakes them all
        // together.
        manager.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(manager);
        // At z -10 the camera sits in front of the canvases, which BuildScene places at z 0. It is
        // the only camera this host creates, and BuildScene reads Camera.main's position and
        // orthographicSize.
        manager.transform.position = new Vector3(0, 0, -10);
        manager.AddComponent<Camera>();
        manager.AddComponent<ManagerData>();
        ManagerAudio audio = manager.AddComponent<ManagerAudio>();
        // One clip per enum name, in enum order, so (int)SoundName or (int)MusicName picks the
        // clip.
        audio.soundClip = Array.ConvertAll(Enum.GetNames(typeof(SoundName)), name => new AudioClip { name = name });
        audio.musicClip = Array.ConvertAll(Enum.GetNames(typeof(MusicName)), name => new AudioClip { name = name });
        manager.AddComponent<ManagerTimer>();
        manager.AddComponent<ManagerObjectPool>();
        manager.AddComponent<ManagerUIPanel>();
        manager.AddComponent<ManagerSceneState>();
        manager.SetActive(true);
        EngineLoop.Run(1);
    }

    public static void Execute(string line)
    {
        // Runs of spaces count as one, so a blank line gives no words and does nothing. A missing
        // argument or a bad number throws, and the catch below prints it as an error; an inner
        // exception's message is printed in preference when there is one.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse the same in every locale.
                    EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    Tap(int.Parse(words[1]), int.Parse(words[2]));
                    break;
                case "drag":
                    Drag(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "send":
                    GameObject target = GameObject.Find(words[1]);
                    if (target == null)
                        throw new ArgumentException("no active object " + words[1]);
                    // Only the fourth word is passed as ARG, with "" when there is none; any later
                    // words are dropped.
                    target.SendMessage(words[2], words.Length > 3 ? words[3] : "");
                    EngineLoop.Step();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("commands: wait S | tap R C | drag DX | send OBJECT METHOD [ARG] | show");
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    private static void Tap(int row, int column)
    {
        if (GameController.Instance == null)
            throw new InvalidOperationException("no board");
        // A pipe that is out of range throws; otherwise the touch lands at the pipe's screen
        // point, is pressed for one frame and released on the next.
        Input.mousePosition = Camera.main.WorldToScreenPoint(GameController.Instance.pipeList[row, column].transform.position);
        Input.SetMouseButton(true);
        EngineLoop.Step();
        Input.SetMouseButton(false);
        EngineLoop.Step();
    }

    /// <summary>
    /// Presses at the screen centre, moves in five equal steps of one frame each, then releases:
    /// seven frames in all. A drag of 500 passes through +100, +200, +300, +400 and +500 pixels.
    /// </summary>
    private static void Drag(float distance)
    {
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        Input.SetMouseButton(true);
        EngineLoop.Step();
        for (int i = 1; i <= 5; i++)
        {
            Input.mousePosition = new Vector3(Screen.width / 2f + distance * i / 5, Screen.height / 2f);
            EngineLoop.Step();
        }
        Input.SetMouseButton(false);
        EngineLoop.Step();
    }

    // ---------------------------------------------------------------- the text screen

    public static void Show()
    {
        Console.WriteLine("scene " + ManagerSceneState.Instance.nowScene.sceneName);
        // Lists panelOpened in the reverse of its enumeration order, joined with " > ".
        UIPanelBase[] panels = ManagerUIPanel.Instance.panelOpened.Reverse().ToArray();
        Console.WriteLine("panels " + (panels.Length == 0 ? "none" : string.Join(" > ", panels.Select(panel => panel.name))));
        Transform canvas = GameObject.Find("Canvas").transform;
        for (int i = 0; i < canvas.childCount; i++)
            ShowTree(canvas.GetChild(i), "");
        if (GameController.Instance != null)
            ShowBoard(GameController.Instance);
    }

    /// <summary>
    /// Prints one line for each visible text, named or ad image, number and level button, walking
    /// the canvas depth first. A node that is inactive, and everything under it, is skipped.
    /// </summary>
    private static void ShowTree(Transform node, string path)
    {
        if (!node.gameObject.activeSelf)
            return;
        path += node.name;
        LevelButton button = node.GetComponent<LevelButton>();
        ShowNum number = node.GetComponent<ShowNum>();
        if (button != null)
        {
            float x = Camera.main.WorldToScreenPoint(node.position).x;
            // Only the buttons whose screen x lies within the screen print, so only the page in
            // view shows, each as Piece/Button with its level number and lit stars.
            if (x >= 0 && x <= Screen.width)
                Console.WriteLine(node.parent.name + "/" + node.name + ": " + (node.GetComponent<Image>().sprite.name == "locked" ? "locked"
                    : "level " + Digits(button.numImage) + ", stars " + button.starImage.Count(star => star.sprite.name == "star-on")));
            // Level buttons and numbers print whole, so their child images are not walked.
            return;
        }
        if (number != null)
        {
            Console.WriteLine(path + ": " + Digits(number.numImage));
            return;
        }
        Text text = node.GetComponent<Text>();
        if (text != null && text.text != "")
            Console.WriteLine(path + ": \"" + text.text + "\"");
        Image image = node.GetComponent<Image>();
        string sprite = image != null && image.enabled ? Describe(image.sprite) : null;
        if (sprite != null)
            Console.WriteLine(path + " [" + sprite + "]");
        for (int i = 0; i < node.childCount; i++)
            ShowTree(node.GetChild(i), path + "/");
    }

    private static string Digits(Image[] images)
    {
        // Joins the sprite names of the active digit images in order; images "1" and "2" give
        // "12", and hidden places are left out.
        return string.Concat(images.Where(image => image.gameObject.activeSelf).Select(image => image.sprite.name));
    }

    /// <summary>A placeholder's name, or the link of a downloaded ad.</summary>
    private static string Describe(Sprite sprite)
    {
        // Named sprites print their name; unnamed ones print only if they are a downloaded ad.
        if (sprite == null || sprite.name != null)
            return sprite == null ? null : sprite.name;
        // The sprite lists and link lists pair by position, and an ad's link sits at the same
        // index as its sprite.
        List<Sprite>[] sprites = { Scene01Main.moreGameBigIconSprite, Scene01Main.moreGameSmallIconSprite, Scene01Main.downloadADIconSprite, Scene01Main.pauseADIconSprite, Scene01Main.moreGameOnBottomIconSprite };
        List<string>[] links = { Scene01Main.moreGameBigDownloadPath, Scene01Main.moreGameSmallDownloadPath, Scene01Main.downloadADDownloadPath, Scene01Main.pauseADDownloadPath, Scene01Main.moreGameOnBottomDownloadPath };
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].Contains(sprite))
                return "ad " + links[i][sprites[i].IndexOf(sprite)];
        }
        return null;
    }

    /// <summary>
    /// Pipe types missing from this map print as "." on the board.
    /// </summary>
    private static readonly Dictionary<string, string> pipeCodes = new Dictionary<string, string>
    {
        { "PipeDanTong", "Da" }, { "PipeZhiTong", "Zh" }, { "PipeSanTong", "Sa" }, { "PipeSiTong", "Si" }, { "PipeWanTou", "Wa" },
        { "PipeFarmStart", "FS" }, { "PipeFarmEnd", "FE" }, { "PipePoolStart", "PS" }, { "PipePoolEnd", "PE" },
    };

    /// <summary>The timer, and each pipe as type:open sides, * with water, ! lit by the hint.</summary>
    private static void ShowBoard(GameController game)
    {
        GameTimerController timer = GameTimerController.Instance;
        Console.WriteLine("timer " + timer.timerValue.ToString("0.0", CultureInfo.InvariantCulture) + " s, stars " + timer.star.Count(star => star.activeSelf));
        // The first index is the row and the second the column, matching "tap R C".
        for (int x = 0; x < game.pipeList.GetLength(0); x++)
        {
            string row = "";
            for (int y = 0; y < game.pipeList.GetLength(1); y++)
            {
                PipeBase pipe = game.pipeList[x, y];
                SpriteRenderer renderer = pipe.GetComponent<SpriteRenderer>();
                // A cell is the code, a colon and the first letters of the open sides in the fixed
                // order U, R, D, L, followed by * for water and ! when the sorting layer is
                // ToolEffect. PipeWanTou open up and right with water prints "Wa:UR*".
                string cell = !pipeCodes.ContainsKey(pipe.GetType().Name) ? "."
                    : pipeCodes[pipe.GetType().Name] + ":" + string.Concat(new[] { Direction.Up, Direction.Right, Direction.Down, Direction.Left }.Where(pipe.waterDirection.Contains).Select(side => side.ToString()[0]))
                      + (renderer.sprite != pipe.originalSprite ? "*" : "") + (renderer.sortingLayerName == LayerType.ToolEffect.ToString() ? "!" : "");
                // Each cell is padded to 10 characters so the columns line up, and TrimEnd drops
                // the padding after the last one.
                row += cell.PadRight(10);
            }
            Console.WriteLine("row " + x + ": " + row.TrimEnd());
        }
    }
}
