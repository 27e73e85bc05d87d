/*
 * Checks the game's rules directly, without the printed screen: the ranges of ThingAndPrice's
 * prices, how TrainController spreads coal over wagons, and where MapMaintainer's fields lead and
 * how they switch. Every test but the price theory starts from Main, so the map and train exist.
 */
using System.Linq;
using Xunit;

// The rules that the jobs rest on: prices, the train's load, the rails.
public class Rules : Game
{
    [Theory]
    [InlineData(ResourcesTypes.Coal, true, 0, 0, 70, 70)]
    [InlineData(ResourcesTypes.Food, false, 50, 50, 1, 3)]
    [InlineData(ResourcesTypes.Food, true, 150, 50, 37, 70)]
    [InlineData(ResourcesTypes.Ammo, false, 100, 100, 11, 21)]
    [InlineData(ResourcesTypes.Drugs, true, 0, 0, 168, 315)]
    [InlineData(ResourcesTypes.Drugs, false, 200, 200, 1, 1)]
    [InlineData(ResourcesTypes.Luxuries, false, 0, 0, 84, 157)]
    public void PriceFollowsTypeLocationAndWagon(ResourcesTypes type, bool isWagon, int x, int y, int min, int max)
    {
        // Builds twenty prices for each case, and any one of them outside the range fails it. Coal
        // wagons sit at exactly 70, which matches the 720 in Jobs.
        for (int i = 0; i < 20; i++) Assert.InRange(new ThingAndPrice(type, isWagon, x, y).Price, min, max);
    }

    [Fact]
    public void LoadSpreadsOverWagonsOfItsTypeAndIsRefusedWhenItDoesNotFit()
    {
        Main();
        var train = TrainController.Instance;
        var wagons = train.GetComponentsInChildren<Wagon>();
        // At the start the locomotive holds 100 coal with room for 50, and the one coal wagon is
        // empty with room for 50, for 100 in all.
        Assert.Equal(100, train.GetSpaceForResource(ResourcesTypes.Coal));
        Assert.Equal(50, train.GetSpaceForResource(ResourcesTypes.Coal, wagons[0]));
        Assert.False(train.AddRemoveResource(ResourcesTypes.Coal, 101));
        Assert.False(train.AddRemoveResource(ResourcesTypes.Food, 1));
        // Sixty fills the locomotive's 50 first and puts the other 10 in the wagon, giving 150 and
        // 10. Food is refused because no wagon carries it.
        Assert.True(train.AddRemoveResource(ResourcesTypes.Coal, 60));
        Assert.Equal(new[] { 150, 10 }, wagons.Select(w => w.currentCapacity));
        Assert.False(train.AddRemoveResource(ResourcesTypes.Coal, -161));
        // The total is 160, so -161 is refused, while -155 empties the locomotive first and leaves
        // 5 in the wagon.
        Assert.True(train.AddRemoveResource(ResourcesTypes.Coal, -155));
        Assert.Equal(new[] { 0, 5 }, wagons.Select(w => w.currentCapacity));
    }

    [Fact]
    public void JunctionLeadsAlongItsShapeAndSwitchesThroughThePossibleOnes()
    {
        Main();
        var map = MapMaintainer.Instance;
        var junction = map.FindField(61, 36);
        Assert.True(junction.Switchable);
        Assert.Same(map.FindField(60, 36), junction.GetNextField(WagonDirection.TopRight));
        Assert.Same(map.FindField(61, 37), junction.GetNextField(WagonDirection.BottomLeft));
        // Each switch changes the shape and where the field leads. Here it goes to Q4, sending
        // TopRight to (62, 36), then to H, sending BottomLeft to (60, 36), then to Q1.
        junction.Switch();
        Assert.Equal(RailsTypes.Q4, junction.type);
        Assert.Same(map.FindField(62, 36), junction.GetNextField(WagonDirection.TopRight));
        junction.Switch();
        Assert.Equal(RailsTypes.H, junction.type);
        Assert.Same(map.FindField(60, 36), junction.GetNextField(WagonDirection.BottomLeft));
        junction.Switch();
        Assert.Equal(RailsTypes.Q1, junction.type);
    }

    [Fact]
    public void StraightsAndBendsDoNotSwitch()
    {
        Main();
        var map = MapMaintainer.Instance;
        var bend = map.FindField(30, 20);
        Assert.False(bend.Switchable);
        bend.Switch();
        // The bend is not switchable, so Switch leaves it Q4.
        Assert.Equal(RailsTypes.Q4, bend.type);
        Assert.Same(map.FindField(31, 20), bend.GetNextField(WagonDirection.TopRight));
        Assert.Same(map.FindField(30, 21), bend.GetNextField(WagonDirection.BottomLeft));
        Assert.False(map.FindField(58, 36).Switchable);
        // Nothing lies beyond (57, 41) toward BottomLeft.
        Assert.Null(map.FindField(57, 41).GetNextField(WagonDirection.BottomLeft));
    }
}
