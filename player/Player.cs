// The Unity player's part: builds the game's two levels in code, as their scenes would be,
// runs frames on the stand-in of the engine as typed commands ask, and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// The buttons numbered by the last show, in print order; press N invokes entry N-1, so the
    /// numbers hold only until the next show clears and refills the list.
    /// </summary>
    static readonly List<Button> buttons = new List<Button>();

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    /// <summary>
    /// Levels are registered in order, so "title" is index 0 and "main" index 1, the indices
    /// Engine.Load and Application.LoadLevel(int) use; Load(0) builds the title scene at once,
    /// before any frame runs.
    /// </summary>
    public static void Start()
    {
        Engine.AddLevel("title", Title);
        Engine.AddLevel("main", MainLevel);
        Engine.Load(0);
    }

    public static void Command(string line)
    {
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Any exception from parsing or running a command, such as a missing word, a bad number,
        // an unknown key name or a button number out of range, is written out, so one bad line
        // does not end the input loop.
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                case "wait": for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame(); break;
                // Key names match KeyCode ignoring case, so "key space" adds KeyCode.Space; the
                // key counts as pressed only during the next frame, since Engine.Frame ends by
                // clearing the set.
                case "key": Input.keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "mouse": Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2])); break;
                // The click is seen as a press in the next frame and, through Input.Next, as a
                // release in the frame after it.
                case "click": Input.mouseDown = true; break;
                // The listeners run at once, and the frame after them applies what they only
                // requested, such as a Destroy or a level load, which Engine handles at the end of
                // a frame.
                case "press": buttons[int.Parse(words[1]) - 1].onClick.Invoke(); Engine.Frame(); break;
                case "show": Show(words.Length > 1 ? words[1] : null); break;
                default: Engine.Write("Unknown command: " + line); break;
            }
        }
        catch (Exception e)
        {
            Engine.Write("Cannot do '" + line + "': " + e.Message);
        }
    }

    static void Show(string word)
    {
        buttons.Clear();
        var live = Engine.Live();
        foreach (var g in live.Where(g => g.transform.parent == null))
            foreach (var line in Lines(g, live, word, "")) Engine.Write(line);
        var camera = Camera.main;
        Engine.Write("Camera " + camera.transform.position + " size " + camera.orthographicSize.ToString("0.##"));
    }

    // An object's line, when it shows a text, a button or a sprite, and those of its children under it.
    static List<string> Lines(GameObject g, GameObject[] live, string word, string indent)
    {
        var lines = new List<string>();
        // Once a name contains the filter word, word becomes null so the whole subtree below is
        // shown; objects above the match print only as name and position headers on the path down.
        if (word == null || g.name.Contains(word))
        {
            word = null;
            var sprite = g.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null) lines.Add(" " + sprite.sprite.name);
            var image = g.GetComponent<Image>();
            if (image != null && image.sprite != null) lines.Add(" " + image.sprite.name);
            var text = g.GetComponent<Text>();
            if (text != null) lines.Add(" \"" + text.text + "\"");
            var button = g.GetComponent<Button>();
            // Count is read after Add, so the first button printed gets [1], and numbers follow
            // print order, depth first from the roots.
            if (button != null) { buttons.Add(button); lines.Add(" [" + buttons.Count + "]"); }
        }
        var own = string.Concat(lines);
        lines.Clear();
        // Children are looked up among the live objects, so inactive children and their subtrees
        // are skipped, and they come in the order they were made.
        foreach (var child in live.Where(c => c.transform.parent == g.transform))
            lines.AddRange(Lines(child, live, word, indent + "  "));
        // An object is printed only when it or something below it has a detail, so an empty Canvas
        // still appears as a header above its labels, while an empty sub-panel does not appear at
        // all.
        if (own != "" || lines.Count > 0) lines.Insert(0, indent + g.name + " " + g.transform.position + own);
        return lines;
    }

    /// <summary>
    /// The parent is set before the position, so x and y are offsets from it: a parent at (10, 0)
    /// and x = 5 put the object at 15 in the world.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    static GameObject Label(string name, GameObject parent, float x, float y, string text = "")
    {
        var g = Make(name, parent, x, y);
        g.AddComponent<Text>().text = text;
        return g;
    }

    /// <summary>
    /// A button is a label with a Button added, so show prints its text and its number; with no
    /// click it has no listener, and pressing it only runs a frame.
    /// </summary>
    static GameObject Press(string name, GameObject parent, float x, float y, string text, UnityAction click = null)
    {
        var g = Label(name, parent, x, y, text);
        var button = g.AddComponent<Button>();
        if (click != null) button.onClick.AddListener(click);
        return g;
    }

    static GameObject Picture(string name, GameObject parent, float x)
    {
        var g = Make(name, parent, x);
        g.AddComponent<Image>();
        return g;
    }

    /// <summary>
    /// A null name leaves the renderer without a sprite; sortingOrder layers rails 0, cities 1,
    /// wagons 2, fog 3 and hover 4.
    /// </summary>
    static SpriteRenderer Draw(GameObject g, string sprite, int order = 0)
    {
        var renderer = g.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite == null ? null : new Sprite { name = sprite };
        renderer.sortingOrder = order;
        return renderer;
    }

    static BoxCollider2D Box(GameObject g, float size, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector3(size, size);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The sprite name comes from the type, so ResourcesTypes.Coal gives "wagon_coal"; the
    /// Rigidbody2D makes the wagon the side of each pair that Physics2D.Step tests against trigger
    /// boxes such as a city's.
    /// </summary>
    static GameObject AddWagon(GameObject g, ResourcesTypes type, int load, int capacity, bool isTrain = false)
    {
        var wagon = g.AddComponent<Wagon>();
        wagon.typeRes = type;
        wagon.currentCapacity = load;
        wagon.maxCapacity = capacity;
        wagon.isTrain = isTrain;
        Draw(g, isTrain ? "locomotive" : "wagon_" + type.ToString().ToLower(), 2);
        Box(g, 0.5f);
        g.AddComponent<Rigidbody2D>();
        return g;
    }

    static TextAsset Data(string file)
    {
        return new TextAsset { name = file, text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Maps", file)) };
    }

    static void Title()
    {
        Make("Main Camera", null, 0, 0).AddComponent<Camera>().gameObject.tag = "MainCamera";
        Label("PressAnyKey", Make("Canvas"), 0, 0, "Telbetor: press any key");
        Make("StartScript").AddComponent<StartScript>();
    }

    /// <summary>
    /// Each script's Awake runs inside AddComponent, before the fields assigned after it are set,
    /// while Start waits for the first frame, by which time every field below is in place; so only
    /// Start sees them all.
    /// </summary>
    static void MainLevel()
    {
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMaintainer>();

        var canvas = Make("Canvas");
        var coalStat = Label("CoalStat", canvas, -560, 320);
        var distanceStat = Label("DistanceStat", canvas, -460, 320);
        var cityPanel = Make("CityPanel", canvas);
        var gameOverPanel = Make("GameOverPanel", canvas);
        Label("GameOver", gameOverPanel, 0, 0, "Game over: no coal left. Press R");
        gameOverPanel.SetActive(false);

        // Held as an asset, the fog is neither live nor shown, and its scripts get no Awake when
        // added, since AddComponent calls Awake only on objects in the scene.
        var fog = Engine.Asset(Make("Fog"));
        fog.AddComponent<FogController>();
        // A copy's animation counts as playing for one second of engine time from when the copy is
        // made, about 50 frames of 0.02 s.
        fog.AddComponent<Animation>().length = 1;
        Draw(fog, "fog", 3);

        var train = Make("TrainController");
        var trainController = train.AddComponent<TrainController>();
        trainController.maxSpeed = 5;
        trainController.startSpeed = 2;
        trainController.statCoalGO = coalStat;
        trainController.statDistanceGO = distanceStat;
        trainController.cityPanel = cityPanel;
        trainController.gameOverPanel = gameOverPanel;
        trainController.fogPrefab = fog;
        AddWagon(Make("Locomotive", train), ResourcesTypes.Coal, 100, 150, true);
        AddWagon(Make("Wagon", train), ResourcesTypes.Coal, 0, 50);

        var inCity = Make("InCityManager").AddComponent<InCityManager>();
        inCity.CityNameGO = Label("CityName", cityPanel, 0, 250);
        inCity.coalNumberGO = Label("CoalNumber", cityPanel, 200, 250);
        inCity.errorTxtGO = Label("ErrorText", cityPanel, 0, -250);
        inCity.subPanels = Enumerable.Range(0, 4).Select(i => Make("SubPanel" + i, cityPanel)).ToArray();
        Press("GoodsButton", cityPanel, -300, 180, "Goods", inCity.DrawGoods);
        Press("BuyWagonsButton", cityPanel, -100, 180, "Buy wagons", inCity.DrawBuyWagons);
        Press("MyWagonsButton", cityPanel, 100, 180, "My wagons", inCity.DrawMyWagons);
        Press("LeaveButton", cityPanel, 300, 180, "Leave city", trainController.TakeOffTrain);

        var goods = Engine.Asset(Make("SingleGoods"));
        var singleGoods = goods.AddComponent<SingleGoods>();
        singleGoods.goodsSprite = new[] { "coal", "drugs", "food", "luxuries", "ammo" }.Select(n => new Sprite { name = n }).ToArray();
        singleGoods.wagonImageGO = Picture("Image", goods, -250);
        singleGoods.textsGOs = new[] { Label("Type", goods, -180, 0), Label("Price", goods, -100, 0) };
        // The first three are buy buttons, the rest sell: "Buy25" loses 3 letters and reads "buy
        // 25", "Sell5" loses 4 and reads "sell 5"; button i sits at x = i * 60, from 0 to 300.
        singleGoods.button = new[] { "Buy1", "Buy5", "Buy25", "Sell1", "Sell5", "Sell25" }
            .Select((n, i) => Press(n, goods, i * 60, 0, (i < 3 ? "buy " : "sell ") + n.Substring(i < 3 ? 3 : 4))).ToArray();
        inCity.SingleGoodsGO = goods;

        var buyWagon = Engine.Asset(Make("SingleBuyWagon"));
        var singleBuyWagon = buyWagon.AddComponent<SingleBuyWagon>();
        singleBuyWagon.wagonsPrefabs = new[] { ResourcesTypes.Coal, ResourcesTypes.Drugs, ResourcesTypes.Food, ResourcesTypes.Luxuries, ResourcesTypes.Ammo }
            .Select(t => AddWagon(Engine.Asset(Make("Wagon")), t, 0, 50)).ToArray();
        singleBuyWagon.wagonImageGO = Picture("Image", buyWagon, -250);
        singleBuyWagon.textsGOs = new[] { Label("Type", buyWagon, -180, 0), Label("Price", buyWagon, -100, 0) };
        singleBuyWagon.button = Press("Buy", buyWagon, 0, 0, "buy");
        inCity.SingleBuyWagonGO = buyWagon;

        var myWagon = Engine.Asset(Make("SingleMyWagon"));
        var singleMyWagon = myWagon.AddComponent<SingleMyWagon>();
        singleMyWagon.wagonImageGO = Picture("Image", myWagon, -250);
        singleMyWagon.textsGOs = new[] { Label("Type", myWagon, -180, 0), Label("Amount", myWagon, -100, 0) };
        singleMyWagon.button = Press("Sell", myWagon, 0, 0, "sell");
        inCity.SingleMyWagonGO = myWagon;

        var clicks = Make("ClickMaintainer").AddComponent<ClickMaintainer>();
        clicks.cityNameCanvas = Make("CityNameCanvas");
        clicks.cityNameLabel = Label("CityNameLabel", clicks.cityNameCanvas, 0, 0);
        clicks.cityNameCanvas.SetActive(false);

        var hover = Make("RailFieldHover");
        hover.AddComponent<RailFieldHover>();
        Draw(hover, "hover", 4).enabled = false;

        var sound = Make("SoundMaintainer");
        sound.AddComponent<AudioSource>();
        // One clip per name of the Sounds enum, each named after it, so a played sound is written
        // out by that name.
        sound.AddComponent<SoundMaintainer>().sounds = Enum.GetNames(typeof(Sounds)).Select(n => new AudioClip { name = n }).ToArray();

        var map = Make("MapMaintainer").AddComponent<MapMaintainer>();
        map.mapSource = Data("map.txt");
        map.cityNamesSource = Data("cityNames.txt");
        map.railFolder = Make("Rails");
        map.railPrefab = Engine.Asset(Make("Rail"));
        map.railPrefab.AddComponent<RailPrefab>();
        Draw(map.railPrefab, null);
        Box(map.railPrefab, 1);
        map.cityPrefab = Engine.Asset(Make("City"));
        map.cityPrefab.tag = "City";
        map.cityPrefab.AddComponent<CityPrefab>();
        Draw(map.cityPrefab, null, 1);
        // The city's box is a trigger of side 2, so a wagon box overlapping it yields trigger
        // messages.
        Box(map.cityPrefab, 2, true);
        map.decorationPrefabs = new[] { "tree", "rock" }.Select(n => Draw(Engine.Asset(Make("Decoration")), n).gameObject).ToArray();
    }
}
