/*
 * Represents a city tile. Config places it on the grid, gives it the shared city sprite and rolls
 * its market. FindOutDirections is run by MapMaintainer once every rail exists; it picks the rail
 * two cells away that trains leave by, the direction to leave in and the tile's rotation. Hover
 * messages from ClickMaintainer show or hide the name label. The grid's y grows downward, so
 * positions use -y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityPrefab : MonoBehaviour
{
    public string CityName { get; private set; }
    public WagonDirection GetOutDirection { get; private set; }
    public RailField GetOutField { get; private set; }
    public List<ThingAndPrice> ThingsForSell { get; private set; }

    static GameObject nameLabel;
    /// <summary>
    /// Loaded once in Awake and shared by every city.
    /// </summary>
    static Sprite citySprite;

    private int x;
    private int y;
	
    void Awake()
    {
        if (citySprite == null)
        {
            citySprite = Resources.Load<Sprite>("tiles/city");
        }
    }

	void Update () {
	}

	
    public void Config(int x, int y, string name)
    {
        this.x = x;
        this.y = y;
        CityName = name;

        transform.position = new Vector3(x, -1 * y);

        transform.GetComponent<SpriteRenderer>().sprite = citySprite;

        FillThingsForSell();
    }

    private void FillThingsForSell()
    {
        ThingsForSell = new List<ThingAndPrice>();

        // Integer Range excludes the maximum, so this is 0 to 3; it picks the one good out of
        // Food, Ammo, Drugs and Luxuries that the city does not trade.
        int noOfThings = UnityEngine.Random.Range(0, 4);

        //city produces coal, and he sells coal wagons, and some other stuff
        ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Coal, true, x,y));

        // Each remaining good is offered both as cargo and as a wagon. Example: a roll of 2 leaves
        // out Drugs and gives seven entries: the coal wagon plus the Food, Ammo and Luxuries
        // pairs. Every roll gives seven.
        if (noOfThings != 0)
        {
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Food, false, x, y));
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Food, true, x, y));
        }

        if (noOfThings != 1)
        {
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Ammo, false, x, y));
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Ammo, true, x, y));
        }

        if (noOfThings != 2)
        {
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Drugs, false, x, y));
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Drugs, true, x, y));
        }

        if (noOfThings != 3)
        {
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Luxuries, false, x, y));
            ThingsForSell.Add(new ThingAndPrice(ResourcesTypes.Luxuries, true, x, y));
        }
    }

    /// <summary>
    /// Checks the four neighbours in turn for a rail, and a later match overwrites an earlier one,
    /// so with several neighbouring rails the left one wins. The exit is the field two cells out,
    /// which is null when no rail lies there. A rail on the right keeps the prefab's default
    /// rotation.
    /// </summary>
    public void FindOutDirections()
    {
        //dir bottom left from up
        if (Singleton<MapMaintainer>.Instance.FindField(x, y - 1) != null)
        {
            GetOutField = Singleton<MapMaintainer>.Instance.FindField(x, y - 2);
            GetOutDirection = WagonDirection.TopRight;
            transform.eulerAngles = new Vector3(0, 0, 90);
        }

        //dir bottom right from left
        if (Singleton<MapMaintainer>.Instance.FindField(x + 1, y)!= null)
        {
            GetOutField = Singleton<MapMaintainer>.Instance.FindField(x + 2, y);
            GetOutDirection = WagonDirection.TopRight;
        }

        //dir top left from bottom
        if (Singleton<MapMaintainer>.Instance.FindField(x, y + 1)!= null)
        {
            GetOutField = Singleton<MapMaintainer>.Instance.FindField(x, y + 2);
            GetOutDirection = WagonDirection.BottomLeft;
            transform.eulerAngles = new Vector3(0,0,-90);
        }

        //dir top right from right
        if (Singleton<MapMaintainer>.Instance.FindField(x - 1, y) != null)
        {
            GetOutField = Singleton<MapMaintainer>.Instance.FindField(x - 2, y);
            GetOutDirection = WagonDirection.BottomLeft;
            transform.eulerAngles = new Vector3(0,0,180);
        }
    }

    public void OnMouseHover()
    {
        Singleton<ClickMaintainer>.Instance.ChangeCityLabel(new Vector3(x,-1*y), CityName);
    }
    public void OnMouseHoverOff()
    {
        Singleton<ClickMaintainer>.Instance.HideCityLabel();
    }
}
