// Stands in for the game's Unity scenes and prefabs: builds the Main, Level and Play scenes when
// they load, and the panel, pipe and effect prefabs when they are loaded, with every script, every
// field the scripts read, and blank placeholder art (sprites are named only where the name tells
// the text screen what is shown).
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Builder
{
    /// <summary>
    /// Digit sprites "0" to "9", made once on first read of Digits and then shared by every ShowNum
    /// and LevelButton, so digit d is always at index d and the text screen can print a number by
    /// joining sprite names.
    /// </summary>
    private static Sprite[] digits;

    /// <summary>
    /// Makes a sprite over a new blank texture of width by height, with its rect covering the whole
    /// texture and its pivot at the bottom-left corner. A null name leaves the sprite unnamed, and
    /// Host.Describe then prints it only if it is one of the downloaded ad sprites.
    /// </summary>
    public static Sprite Art(string name = null, int width = 100, int height = 100)
    {
        Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>A frame set; named frames show on the text screen.</summary>
    private static Sprite[] Frames(int count, string name = null)
    {
        // Frames are named name1 to nameN, so Frames(5, "tree") gives tree1 to tree5; with no
        // name, every frame is unnamed.
        Sprite[] frames = new Sprite[count];
        for (int i = 0; i < count; i++)
            frames[i] = Art(name == null ? null : name + (i + 1));
        return frames;
    }

    private static Sprite[] Digits
    {
        // Each digit sprite is 30 by 40 and is named after its own digit, in index order.
        get { return digits ?? (digits = Array.ConvertAll(new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" }, d => Art(d, 30, 40))); }
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object in its parent's space, so x and
    /// y below are offsets from the parent, not world coordinates.
    /// </summary>
    private static GameObject Node(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    private static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Node(name, parent, x, y).AddComponent<T>();
    }

    private static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text label = Add<Text>(name, parent, x, y);
        label.text = text;
        return label;
    }

    private static Image Picture(string name, Transform parent, string sprite = null, float x = 0, float y = 0)
    {
        Image image = Add<Image>(name, parent, x, y);
        image.sprite = Art(sprite);
        return image;
    }

    /// <summary>
    /// Gives the ShowNum one child image per digit place, named N1 to N{length}, each starting with
    /// an unnamed sprite, plus the shared digit sprites and an interval of 2.
    /// </summary>
    private static ShowNum Number(string name, Transform parent, int length, float x = 0, float y = 0)
    {
        ShowNum number = Add<ShowNum>(name, parent, x, y);
        number.numImage = new Image[length];
        for (int i = 0; i < length; i++)
            number.numImage[i] = Picture("N" + (i + 1), number.transform);
        number.numSprite = Digits;
        number.interval = 2;
        return number;
    }

    /// <summary>A hidden count badge under a button; its text.</summary>
    private static Text Badge(Transform button)
    {
        Text count = Label("Count", button, "", 40, 30);
        count.gameObject.SetActive(false);
        return count;
    }

    // ---------------------------------------------------------------- scenes

    /// <summary>Builds a scene under an inactive Canvas, then wakes it, as a loaded scene
    /// wakes with its fields already set.</summary>
    public static void BuildScene(string sceneName)
    {
        // The root stays inactive until every script and field below is in place, so no Awake or
        // OnEnable sees a half-filled field.
        GameObject root = new GameObject("Canvas");
        root.SetActive(false);
        root.AddComponent<Canvas>();
        Camera camera = Camera.main;
        root.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, 0);
        // Scales the canvas so one canvas unit is one screen pixel: the orthographic view is
        // orthographicSize * 2 world units tall, spread over Screen.height pixels. With
        // orthographicSize 5 and a 720-pixel screen, that is 10 / 720, about 0.0139 world units
        // per unit.
        root.transform.localScale = Vector3.one * (camera.orthographicSize * 2 / Screen.height);
        Transform canvas = root.transform;
        // Any other scene name builds only the SystemNotify and UIGold that every scene gets
        // below.
        switch (sceneName)
        {
            case "Main":
                BuildMain(canvas);
                break;
            case "Level":
                BuildLevel(canvas);
                break;
            case "Play":
                BuildPlay(canvas);
                break;
        }
        // The find by path needs BuildPlay to have run first; it gives SystemNotify the Play
        // scene's Video label, and the other scenes give it an empty array.
        Add<SystemNotify>("SystemNotify", canvas).videoIcon = sceneName == "Play"
            ? new[] { canvas.Find("PlaySceneButton/Video").gameObject }
            : new GameObject[0];
        // The gold counter sits at the top left of every scene and shows four digit places.
        UIGold gold = Add<UIGold>("UIGold", canvas, -500, 320);
        gold.goldNum = Number("Gold", gold.transform, 4);
        root.SetActive(true);
    }

    private static void BuildMain(Transform canvas)
    {
        Add<MainCloud>("Cloud1", canvas, 200, 250);
        Add<MainCloud>("Cloud2", canvas, -300, 200);

        Language title = Add<Language>("Title", canvas, 0, 200);
        // The starting text equals the first entry of languageText below.
        title.GetComponent<Text>().text = "Pipe Puzzle";
        title.languageText = new[] { "Pipe Puzzle", "Tuberías", "Canos", "أنابيب", "Tuyaux", "パイプ", "Rohre", "파이프", "水管", "Трубы", "Tubi", "Pipa", "Borular", "Buizen", "Rör" };
        LanguageImage logo = Add<LanguageImage>("Logo", canvas, 0, 120);
        logo.GetComponent<Image>().sprite = Art("logo-en");
        // Languages and sprites pair by index, and the English entry is the very sprite just set
        // on the Image.
        logo.language = new[] { SystemLanguage.English, SystemLanguage.Chinese };
        logo.languageSprite = new[] { logo.GetComponent<Image>().sprite, Art("logo-zh") };

        MainSceneButton buttons = Add<MainSceneButton>("MainSceneButton", canvas);
        // Sets ButtonAni's fields to a 1.1 target scale, a time of 0.8 and DOTween's linear ease.
        ButtonAni pulse = Label("Pump", buttons.transform, "Pump", 0, 0).gameObject.AddComponent<ButtonAni>();
        pulse.targetScale = Vector3.one * 1.1f;
        pulse.time = 0.8f;
        pulse.ease = Ease.Linear;
        // Classic and Menu have no script field pointing at them; they are reached only by their
        // object names.
        Label("Classic", buttons.transform, "Classic", 0, -100);
        buttons.moreGameButton = Label("More", buttons.transform, "More games", 0, -200).gameObject;
        buttons.moreGameCountText = Badge(buttons.moreGameButton.transform);
        buttons.moreGameCount = buttons.moreGameCountText.gameObject;
        Label("Menu", buttons.transform, "Menu", 560, 320);

        UILife life = Add<UILife>("UILife", canvas, -200, 320);
        life.lifeText = Label("Life", life.transform, "");
        life.timerText = Label("Timer", life.transform, "", 0, -30);

        BuildMoreGameIcon(canvas);
    }

    private static void BuildMoreGameIcon(Transform canvas)
    {
        // Main and Play both call this; AD and Mask start with no sprite, and the red mark is
        // named so the text screen shows it while it is active.
        MoreGameIcon icon = Add<MoreGameIcon>("MoreGameIcon", canvas, 560, -300);
        icon.adImage = Add<Image>("AD", icon.transform);
        icon.maskImage = Add<Image>("Mask", icon.transform);
        icon.redImage = Picture("Red", icon.transform, "red-mark", 30, 30);
    }

    private static void BuildLevel(Transform canvas)
    {
        LevelSlot slot = Add<LevelSlot>("LevelSlot", canvas);
        // LevelSlot also gets a BoxCollider on its own object.
        slot.gameObject.AddComponent<BoxCollider>();
        // Three pages of 20 levels make 60 buttons, the same as ManagerData's levelIndexMax of 60.
        slot.pieceCount = 3;
        slot.levelCount = 20;
        // The pages sit about the middle of the strip, which LevelSlot sizes to 900 + 1280 * 2.
        Transform pages = Node("Pages", slot.transform, (900 + 1280 * 2) / 2f).transform;
        slot.levelSlotPiece = new LevelSlotPiece[3];
        // Index 0 is the off or locked look and index 1 the on or unlocked look; the text screen
        // counts stars by the name "star-on" and shows a button as locked by the name "locked".
        Sprite[] starSprite = { Art("star-off"), Art("star-on") };
        Sprite[] slotSprite = { Art("locked"), Art("unlocked") };
        for (int p = 0; p < 3; p++)
        {
            slot.levelSlotPiece[p] = Add<LevelSlotPiece>("Piece" + (p + 1), pages);
            for (int b = 0; b < slot.levelCount; b++)
            {
                // Lays each page out as 5 columns by 4 rows: x = -400 + 200 * (b % 5) and y = 180
                // - 120 * (b / 5). For b = 7 that gives column 2, row 1, the position (0, 60), and
                // the name Button08.
                LevelButton button = Add<LevelButton>("Button" + (b + 1).ToString("D2"), slot.levelSlotPiece[p].transform, -400 + 200 * (b % 5), 180 - 120 * (b / 5));
                button.gameObject.AddComponent<Image>();
                button.indexSlot = Node("Number", button.transform);
                // Two digit images per button, enough for two-digit level numbers.
                button.numImage = new[] { Add<Image>("N1", button.indexSlot.transform), Add<Image>("N2", button.indexSlot.transform) };
                button.starSlot = Node("Stars", button.transform, 0, -40);
                button.starImage = new Image[3];
                for (int s = 0; s < 3; s++)
                    button.starImage[s] = Add<Image>("Star" + (s + 1), button.starSlot.transform, -30 + 30 * s);
                button.numSprite = Digits;
                button.starSprite = starSprite;
                button.slotSprite = slotSprite;
            }
        }
        // The page dots hang from the canvas and not from the slot, so they stay in place while
        // the pages move.
        Transform dots = Node("Dots", canvas, 0, -300).transform;
        slot.pageImage = new[] { Add<Image>("Page1", dots, -40), Add<Image>("Page2", dots), Add<Image>("Page3", dots, 40) };
        slot.pageSprite = new[] { Art("page"), Art("page-now") };

        // The Level scene has no More button of its own, so its count badge goes under the Menu
        // label.
        LevelSceneButton buttons = Add<LevelSceneButton>("LevelSceneButton", canvas);
        buttons.moreGameCountText = Badge(Label("Menu", buttons.transform, "Menu", 560, 320).transform);
        buttons.moreGameCount = buttons.moreGameCountText.gameObject;

        ShowStar stars = Add<ShowStar>("ShowStar", canvas, 400, 320);
        stars.nowValue = Number("Now", stars.transform, 3);
        // The Max number sits 100 to the right of the Now number, and each has three digit places.
        stars.maxValue = Number("Max", stars.transform, 3, 100);
    }

    private static void BuildPlay(Transform canvas)
    {
        PlayBG background = Add<PlayBG>("PlayBG", canvas);
        background.poolBG = Picture("Pool", background.transform, "pool").gameObject;
        background.farmBG = Picture("Farm", background.transform, "farm").gameObject;

        // Slots 0 and 1 take the two fish at x -100 and 100, and slots 2 and 3 take the two
        // bubbles; WaterFlow gets all four through aniGo.
        GameObject[] swimmers = new GameObject[4];
        for (int i = 0; i < 2; i++)
        {
            swimmers[i] = Add<FishSwim>("Fish" + (i + 1), canvas, -100 + 200 * i, -100).gameObject;
            swimmers[i + 2] = Add<Image>("Bubble" + (i + 1), canvas).gameObject;
            swimmers[i + 2].AddComponent<Bubble>();
        }
        WaterFlow water = Add<WaterFlow>("WaterFlow", canvas);
        water.leftWater = new[] { Add<Image>("WaveLeft", water.transform).gameObject };
        water.rightWater = new[] { Add<Image>("WaveRight", water.transform).gameObject };
        water.aniGo = swimmers;

        TreeGrow trees = Add<TreeGrow>("TreeGrow", canvas, 500, -200);
        trees.treeImage = new[] { Add<Image>("Tree1", trees.transform), Add<Image>("Tree2", trees.transform, 80) };
        // Both trees share five frames named tree1 to tree5.
        trees.treeSprite = Frames(5, "tree");

        SequenceAni sun = Add<SequenceAni>("Sun", canvas, -560, 300);
        sun.image = sun.gameObject.AddComponent<Image>();
        // The sun's four frames are unnamed, so the text screen prints nothing for it.
        sun.sprite = Frames(4);
        sun.interval = 0.2f;
        sun.loop = true;
        sun.loopInterval = 1;

        SetLayer ground = Add<SetLayer>("Ground", canvas, 0, -340);
        ground.gameObject.AddComponent<SpriteRenderer>();
        ground.layerType = LayerType.Pipe;
        ground.sortingOrder = -1;

        GameTimerController timer = Add<GameTimerController>("GameTimerController", canvas, 0, 320);
        timer.timerSlider = Add<Image>("Fill", timer.transform);
        timer.star = new GameObject[3];
        // Three star objects at x -60, 0 and 60; the text screen counts the active ones as the
        // stars left.
        for (int i = 0; i < 3; i++)
            timer.star[i] = Picture("Star" + (i + 1), timer.transform, "star", -60 + 60 * i, -30).gameObject;
        timer.effect = Picture("ToolEffect", timer.transform, "tool-effect").gameObject;
        // The tool effect starts hidden.
        timer.effect.SetActive(false);
        timer.canvas = canvas.GetComponent<Canvas>();

        ToolController tools = Add<ToolController>("ToolController", canvas, 560, 0);
        // Each tool's one-digit counter hangs under that tool's label: index 0 is "+30 s" and
        // index 1 is "Hint".
        tools.toolCount = new[] { Number("Time", Label("Tool1", tools.transform, "+30 s").transform, 1), Number("Hint", Label("Tool2", tools.transform, "Hint", 0, -100).transform, 1) };

        PlaySceneButton buttons = Add<PlaySceneButton>("PlaySceneButton", canvas, 0, -300);
        // The group sits at y -300, so a local y of 620 puts Menu at (560, 320) on the canvas, the
        // same spot as in the other scenes.
        buttons.moreGameCountText = Badge(Label("Menu", buttons.transform, "Menu", 560, 620).transform);
        buttons.moreGameCount = buttons.moreGameCountText.gameObject;
        buttons.good = Label("Good", buttons.transform, "Good").gameObject;
        // BuildScene finds this label by the path PlaySceneButton/Video.
        buttons.video = Label("Video", buttons.transform, "Video").gameObject;

        BuildMoreGameIcon(canvas);
    }

    // ---------------------------------------------------------------- prefabs

    /// <summary>Resources.Load's part for prefabs: "UIPanel/…", "Pipe/…", "Effect/…".</summary>
    public static UnityEngine.Object LoadPrefab(string path)
    {
        // Splits a path such as "Pipe/PipeZhiTong" into its folder and its name; the name must
        // match an enum member exactly. An unknown name makes Enum.Parse throw, a path with no
        // slash throws on parts[1], any third part is ignored, and an unknown folder returns null.
        string[] parts = path.Split('/');
        switch (parts[0])
        {
            case "UIPanel":
                return Panel((PanelType)Enum.Parse(typeof(PanelType), parts[1]));
            case "Pipe":
                return Pipe((PipeType)Enum.Parse(typeof(PipeType), parts[1]));
            case "Effect":
                return Effect((EffectType)Enum.Parse(typeof(EffectType), parts[1]));
            default:
                return null;
        }
    }

    private static GameObject Panel(PanelType type)
    {
        // Every panel gets an Image on its root and a PanelSlot child, and the content of each
        // panel type hangs from that slot.
        GameObject root = new GameObject(type.ToString());
        root.AddComponent<Image>();
        Transform slot = Picture("PanelSlot", root.transform).transform;
        switch (type)
        {
            case PanelType.PanelMenu:
                UIPanelMenu menu = root.AddComponent<UIPanelMenu>();
                // The three exit texts sit at the same spot.
                menu.quitText = new[] { Label("QuitGame", slot, "Quit").gameObject, Label("ToMain", slot, "Back to main").gameObject, Label("ToLevels", slot, "Back to levels").gameObject };
                menu.moreGameButton = Label("More", slot, "More games", 0, -100).gameObject;
                menu.moreGameCountText = Badge(menu.moreGameButton.transform);
                menu.moreGameCount = menu.moreGameCountText.gameObject;
                menu.soundOffMark = Add<Image>("Sound", slot, 0, 100);
                menu.musicOffMark = Add<Image>("Music", slot, 0, 200);
                // Switch sprites are off at index 0 and on at index 1.
                menu.switchSprite = new[] { Art("off"), Art("on") };
                menu.ADImage = Add<Image>("AD", slot, 0, -250);
                break;
            case PanelType.PanelMoreGame:
                UIPanelMoreGame more = root.AddComponent<UIPanelMoreGame>();
                more.bigAd = Add<Image>("Big", slot, 0, 150);
                more.smallAd = new Image[4];
                // mark[0] belongs to the big ad and mark[1] to mark[4] to the four small ads,
                // which sit at x -300, -100, 100 and 300.
                more.mark = new GameObject[5];
                more.mark[0] = Picture("Mark", more.bigAd.transform, "new").gameObject;
                for (int i = 0; i < 4; i++)
                {
                    more.smallAd[i] = Add<Image>("Small" + (i + 1), slot, -300 + 200 * i, -100);
                    more.mark[i + 1] = Picture("Mark", more.smallAd[i].transform, "new").gameObject;
                }
                break;
            case PanelType.PanelGoldShop:
                UIPanelGoldShop shop = root.AddComponent<UIPanelGoldShop>();
                shop.priceText = new Text[4];
                shop.countText = new Text[4];
                // Four gold packs, one for each entry of ManagerData's goldPrice and goldCount, at
                // y 150, 50, -50 and -150, with each price 200 to the right of its amount.
                for (int i = 0; i < 4; i++)
                {
                    Transform pack = Node("Pack" + (i + 1), slot, 0, 150 - 100 * i).transform;
                    shop.countText[i] = Label("Gold", pack, "");
                    shop.priceText[i] = Label("Price", pack, "", 200);
                }
                break;
            case PanelType.PanelGoldGet:
                root.AddComponent<UIPanelGoldGet>().goldValue = Number("Gold", slot, 3);
                break;
            case PanelType.PanelPass:
                UIPanelPass pass = root.AddComponent<UIPanelPass>();
                pass.star = new[] { Picture("Star1", slot, "star", -100).gameObject, Picture("Star2", slot, "star").gameObject, Picture("Star3", slot, "star", 100).gameObject };
                pass.particle = new[] { Picture("Sparkle", slot, "sparkle").gameObject };
                pass.score = Label("Score", slot, "", 0, -50);
                pass.bestScore = Label("Best", slot, "", 0, -100);
                // The button order is Next, Exit, Share.
                pass.button = new[] { Label("Next", slot, "Next", 150, -200).gameObject, Label("Exit", slot, "Exit", -150, -200).gameObject, Label("Share", slot, "Share", 0, -200).gameObject };
                break;
            case PanelType.PanelFail:
                root.AddComponent<UIPanelFail>().bestScore = Label("Best", slot, "");
                // Back, Replay and the labels in the cases below have no fields; they are reached
                // only by their object names.
                Label("Back", slot, "Back", -150, -200);
                Label("Replay", slot, "Replay", 150, -200);
                break;
            case PanelType.PanelPlayOn:
                root.AddComponent<UIPanelPlayOn>().priceText = Label("Price", slot, "");
                Label("PlayOn", slot, "Play on: 30 more seconds", 0, -100);
                Label("GiveUp", slot, "Give up", 0, -200);
                break;
            case PanelType.PanelDownload:
                root.AddComponent<UIPanelDownload>().ADImage = Add<Image>("AD", slot);
                Label("Quit", slot, "Quit", 0, -200);
                break;
            case PanelType.PanelToolShop:
                UIPanelToolShop tools = root.AddComponent<UIPanelToolShop>();
                tools.toolName = new[] { Label("Name1", slot, "+30 seconds").gameObject, Label("Name2", slot, "Hint").gameObject };
                tools.toolImage = new[] { Picture("Image1", slot, "tool-time").gameObject, Picture("Image2", slot, "tool-hint").gameObject };
                tools.toolPrice = Label("Price", slot, "", 0, -100);
                break;
            case PanelType.PanelVideo:
                root.AddComponent<UIPanelVideo>();
                Label("Watch", slot, "Watch a video for 2 gold");
                break;
            case PanelType.PanelRate:
                root.AddComponent<UIPanelRate>();
                Label("Rate", slot, "Rate us 5 stars");
                break;
        }
        return root;
    }

    private static GameObject Pipe(PipeType type)
    {
        // The object takes the pipe type's name, and its box collider is 1.12 by 1.12 by 0.1.
        GameObject go = new GameObject(type.ToString());
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider>().size = new Vector3(1.12f, 1.12f, 0.1f);
        // Looks up the script class named like the enum member in the Game assembly, for example
        // "PipeZhiTong, Game", and treats it as a PipeBase.
        PipeBase pipe = (PipeBase)go.AddComponent(Type.GetType(type.ToString() + ", Game"));
        // The text screen marks a pipe as having water when its renderer's sprite is no longer
        // this one.
        pipe.originalSprite = Art();
        // Only the animation fields that a pipe class actually declares as public fields get ten
        // frames, so one loop serves every pipe type.
        foreach (string field in new[] { "waterAniSprite", "water1AniSprite", "water2AniSprite", "water3AniSprite", "water4AniSprite" })
        {
            if (pipe.GetType().GetField(field) != null)
                pipe.GetType().GetField(field).SetValue(pipe, Frames(10));
        }
        return go;
    }

    private static GameObject Effect(EffectType type)
    {
        // Every effect gets a SpriteRenderer; the water flow sound also gets a looping AudioSource
        // that plays on awake.
        GameObject go = new GameObject(type.ToString());
        go.AddComponent<SpriteRenderer>();
        if (type == EffectType.WaterFlowSound)
        {
            AudioSource source = go.AddComponent<AudioSource>();
            // soundClip follows SoundName order, as Host.Boot builds it, and ManagerAudio.Instance
            // is set when the Manager object wakes at boot.
            source.clip = ManagerAudio.Instance.soundClip[(int)SoundName.WaterFlow];
            source.loop = true;
            source.playOnAwake = true;
        }
        return go;
    }
}
