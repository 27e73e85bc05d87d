/*
 * Drives the game through Player's typed commands and reads back the text that Engine writes, so
 * each test checks the game as a player sees it. Game's constructor points the static Engine.Out
 * at a fresh StringWriter and starts Player. Run returns only the text its own commands added, and
 * Press and Hover build on it, while Texts and Locomotive read the live objects directly. Each
 * test in Jobs plays a job from Main onward and checks printed lines, sound lines and Text values.
 * Parallel runs are turned off because every test shares Engine's static world and output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the player runs it: levels built by the player, typed commands, the printed screen.
public abstract class Game
{
    readonly StringWriter output = new StringWriter();

    protected Game()
    {
        // Engine.Out is static, so each test object swaps in its own writer before Player starts,
        // and anything Player.Start prints lands there too.
        Engine.Out = output;
        Player.Start();
    }

    protected string Run(params string[] commands)
    {
        // Marks where this call's text begins, so output from earlier commands and from
        // Player.Start is left out of the result.
        var start = output.GetStringBuilder().Length;
        foreach (var command in commands) Player.Command(command);
        return output.ToString().Substring(start);
    }

    protected void Main() { Run("key Space", "wait 2"); }

    // Presses the nth button named so among the objects shown under WORD.
    protected string Press(string word, string button, int nth = 0)
    {
        // The pattern takes a line that begins with spaces and the button's name and ends with the
        // bracketed number that press expects. nth picks among buttons with the same name, so
        // Press("SingleBuyWagon", "Buy", 1) takes the second. Fewer than nth+1 matches throws.
        var number = Regex.Matches(Run("show " + word), "^ *" + button + " .*\\[(\\d+)\\]$", RegexOptions.Multiline)[nth].Groups[1].Value;
        return Run("press " + number);
    }

    protected static string[] Texts(string name)
    {
        // Every live object with that name must carry a Text.
        return Engine.Live().Where(g => g.name == name).Select(g => g.GetComponent<Text>().text).ToArray();
    }

    /// <summary>
    /// Single throws unless exactly one object with that name is live.
    /// </summary>
    protected static string Text(string name) { return Texts(name).Single(); }

    /// <summary>
    /// Casts the first Wagon that FindObjectOfType returns, and the tests treat it as the
    /// locomotive.
    /// </summary>
    protected static Wagon Locomotive { get { return (Wagon)UnityEngine.Object.FindObjectOfType(typeof(Wagon)); } }

    // Points the mouse at a world point, for the camera where the train started.
    protected string Hover(float x, float y) { return Run("mouse " + (640 + (x - 57) * 72) + " " + (360 + (y + 42) * 72), "wait 1"); }
}

// Each job of the game, played from the start.
public class Jobs : Game
{
    [Fact]
    public void TitleLoadsMainOnAnyKey()
    {
        Assert.Contains("\"Telbetor: press any key\"", Run("show"));
        Assert.Contains("Level loaded: main", Run("key Q", "wait 1"));
    }

    [Fact]
    public void MapIsBuiltAndTrainStandsInStartingCity()
    {
        // Main leaves the title screen with Space and waits for the map to load.
        Main();
        Assert.Equal(23, Engine.Live().Count(g => g.name == "City(Clone)"));
        Assert.Equal(45, Engine.Live().Count(g => g.name == "Decoration(Clone)"));
        Assert.Contains("Rail(Clone) (57, -41) rails00_0", Run("show Rail"));
        Assert.All(Engine.Live().Select(g => g.GetComponent<CityPrefab>()).Where(c => c != null), c => Assert.NotNull(c.GetOutField));
        Assert.Contains("Locomotive (57, -42) locomotive", Run("show Locomotive"));
        // Hover(57.6, -42.6) moves the mouse to 640 + 0.6*72 = 683.2 and 360 - 0.6*72 = 316.8. At
        // size 5, ScreenToWorldPoint gives 10/720 = 1/72 world unit per pixel, so this maps back
        // to the point just beside the camera at (57, -42).
        Assert.Contains(Text("CityName"), Hover(57.6f, -42.6f) + Run("show CityNameLabel"));
        Assert.Equal("100", Text("CoalNumber"));
        Assert.Equal(3, Texts("Type").Length);
        Assert.All(Texts("Price"), p => Assert.True(int.Parse(p) > 0));
    }

    [Fact]
    public void GoodsAreBoughtAndSoldForCoal()
    {
        Main();
        // A huge maximum and 1000 coal keep coal from running short or overflowing during the buys
        // that follow.
        Locomotive.maxCapacity = 100000;
        Locomotive.currentCapacity = 1000;
        var price = int.Parse(Texts("Price")[0]);
        // With only the starting wagons this fails for lack of space, and buying the second wagon
        // on offer then makes room.
        Press("SingleGoods", "Buy1");
        Assert.Equal("You don't have space for goods", Text("ErrorText"));
        Press("CityPanel", "BuyWagonsButton");
        Press("SingleBuyWagon", "Buy", 1);
        var coal = int.Parse(Text("CoalNumber"));
        Press("CityPanel", "GoodsButton");
        Assert.Contains("Sound: Money", Press("SingleGoods", "Buy5"));
        Assert.Equal((coal - 5 * price).ToString(), Text("CoalNumber"));
        Assert.Equal(Text("CoalNumber"), Text("CoalStat"));
        Press("SingleGoods", "Sell1");
        // With price p, buying 5 costs 5p and selling 1 returns p, so coal ends at coal - 4p.
        Assert.Equal((coal - 4 * price).ToString(), Text("CoalNumber"));
        Press("SingleGoods", "Sell25");
        // Only four units are carried, so selling 25 is refused.
        Assert.Equal("You don't have enough goods", Text("ErrorText"));
        Locomotive.currentCapacity = 0;
        Press("SingleGoods", "Buy25");
        Assert.Equal("You don't have enough coal", Text("ErrorText"));
        // Every wagon is full, so the coal that a sale would bring has nowhere to go.
        foreach (var wagon in TrainController.Instance.GetComponentsInChildren<Wagon>()) wagon.currentCapacity = wagon.maxCapacity;
        Press("SingleGoods", "Sell1");
        Assert.Equal("You don't have space for currency", Text("ErrorText"));
    }

    [Fact]
    public void WagonsAreBoughtAndSold()
    {
        Main();
        Locomotive.maxCapacity = Locomotive.currentCapacity = 1000;
        Press("CityPanel", "BuyWagonsButton");
        Assert.Contains("Type (-180, 70) \"Coal\"", Run("show SingleBuyWagon"));
        for (int i = 0; i < 4; i++) Press("SingleBuyWagon", "Buy");
        // Four wagons at 70 coal each: 1000 - 280 = 720.
        Assert.Equal("720", Text("CoalNumber"));
        Press("SingleBuyWagon", "Buy");
        Assert.Equal("You can't have more wagons", Text("ErrorText"));
        Press("CityPanel", "MyWagonsButton");
        // The starting wagon plus the four bought gives five entries, and the locomotive is not
        // among them.
        Assert.Equal(Enumerable.Repeat("[0/50]", 5), Texts("Amount"));
        Locomotive.currentCapacity = 990;
        Press("SingleMyWagon", "Sell");
        // The coal total rises from 990 to 1042, so the sale brings 52. Ten of it fills the
        // locomotive to its 1000, and the other 42 shows in the first wagon still listed.
        Assert.Equal("1042", Text("CoalNumber"));
        Assert.Equal("[42/50]", Texts("Amount")[0]);
        Press("SingleMyWagon", "Sell");
        Assert.Equal("Cannot sell non-empty wagon", Text("ErrorText"));
    }

    [Fact]
    public void TrainTravelsToAnotherCityBurningCoal()
    {
        Main();
        var start = Text("CityName");
        Press("CityPanel", "LeaveButton");
        Assert.Empty(Texts("CityName"));
        var log = "";
        while (!log.Contains("Sound: Chaga")) log = Run("wait 1");
        Assert.Contains("Fog(Clone)", Run("show Fog"));
        Assert.Equal("99", Text("CoalStat"));
        Assert.Equal("1km", Text("DistanceStat"));
        Run("wait 60");
        Assert.DoesNotContain("Fog(Clone)", Run("show Fog"));
        Run("wait 400");
        Assert.NotEqual(start, Text("CityName"));
        Assert.Equal("98", Text("CoalNumber"));
        Assert.Contains("Locomotive (61, -43.92)", Run("show Locomotive"));
    }

    [Fact]
    public void DriverChangesSpeedWhistlesAndTurnsRound()
    {
        Main();
        Press("CityPanel", "LeaveButton");
        Run("wait 60");
        var before = Locomotive.transform.position.y;
        // After L the locomotive's y falls, and after four presses of A its y holds still for 20
        // seconds.
        Run("key L", "wait 10");
        Assert.True(Locomotive.transform.position.y < before);
        Run("key A", "wait 1", "key A", "wait 1", "key A", "wait 1", "key A", "wait 1");
        before = Locomotive.transform.position.y;
        Run("wait 20");
        Assert.Equal(before, Locomotive.transform.position.y);
        for (int i = 0; i < 12; i++) Run("key Q", "wait 1");
        before = Locomotive.transform.position.y;
        Run("wait 10");
        // Twelve presses of Q get it moving again, and 10 seconds then carry it between 0.85 and
        // 1.0 down in y.
        Assert.InRange(before - Locomotive.transform.position.y, 0.85f, 1.0f);
        Assert.Contains("Sound: ChooChoo", Run("key Space", "wait 1"));
    }

    [Fact]
    public void JunctionSwitchesAndLabelsShowCityNames()
    {
        Main();
        Hover(66, -48);
        // Records the name label that hovering near (66, -48) brings up, so it can be matched
        // against the city reached after the junction is switched.
        var third = Text("CityNameLabel");
        Assert.Contains("RailFieldHover (61, -36) hover", Hover(61, -36) + Run("show Hover"));
        Assert.Empty(Texts("CityNameLabel"));
        Run("click", "wait 2");
        // The click switched the junction under the mouse, so its sprite becomes rails00_5.
        Assert.Contains("Rail(Clone) (61, -36) rails00_5", Run("show Rail"));
        Assert.DoesNotContain("hover", Hover(60, -40) + Run("show Hover"));
        Press("CityPanel", "LeaveButton");
        Run("wait 900");
        Assert.Equal(third, Text("CityName"));
    }

    [Fact]
    public void CameraZoomsOutAsTrainGoesFar()
    {
        Main();
        Assert.Equal(5, Camera.main.orthographicSize);
        Press("CityPanel", "LeaveButton");
        Run("wait 200");
        // After 200 seconds of travel, the camera's size has grown from 5 to 11.
        Assert.Contains("Camera (57, -42) size 11", Run("show Stat"));
    }

    [Fact]
    public void TrainWithoutCoalStopsAndRStartsAgain()
    {
        Main();
        // The locomotive starts with no coal, so the trip soon ends the game.
        Locomotive.currentCapacity = 0;
        Press("CityPanel", "LeaveButton");
        Run("wait 300");
        Assert.Equal("Game over: no coal left. Press R", Text("GameOver"));
        Assert.Contains("Level loaded: title", Run("key R", "wait 1"));
        Main();
        // R returns to the title, and the new level starts again with 100 coal.
        Assert.Equal("100", Text("CoalStat"));
    }
}
