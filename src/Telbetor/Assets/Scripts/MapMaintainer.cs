/*
 * Builds the world at Start from a text map. Every digit cell becomes a rail, city or decoration
 * under railFolder. Once all fields exist, rails work out whether they can switch, cities find
 * their exits, and the starting city goes to TrainController. FindField serves the neighbour
 * lookups of RailField and CityPrefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapMaintainer : Singleton<MapMaintainer>
{
	
	private const int MAP_WIDTH = 128;
	private const int MAP_HEIGHT = 72;
	/// <summary>
	/// An index into cities in load order, so the map must hold at least 14 cities.
	/// </summary>
	private const int FIRST_CITY = 13;

	public TextAsset mapSource;
    public TextAsset cityNamesSource;
	public GameObject railPrefab;
    public GameObject cityPrefab;
    public GameObject[] decorationPrefabs;
	public GameObject railFolder;

	private List<RailField> railFields;
    private List<CityPrefab> cities;
    private List<string> cityNames;

	void Start () 
    {
		LoadMap();
	}

	void Update () {
	}

	private void LoadMap()
	{
		railFields = new List<RailField>();
        cities = new List<CityPrefab>();
        // Names are given to cities in load order from this shuffled list, so it needs at least
        // one line per city.
        cityNames = new List<String>(cityNamesSource.text.Split('\n'));
        Shuffle(cityNames);

		//load the data
        var data = mapSource.text.Substring(mapSource.text.IndexOf("data=")+7,18576);
		int x = 0;
		int y = 0;

		// Non-digit characters act as separators and are skipped. x is bumped before use, so
		// columns run 1 to 128 and rows from 0: the 129th digit lands at x 1, y 1. A 0 still
		// advances the position.
		foreach (var c in data)
		{
			if (c >= '0' && c <= '9')
			{
				if (++x > MAP_WIDTH)
				{
					x -= MAP_WIDTH;
					++y;
				}
				if (c>='1')//0 is for rubble, doesn't need to be loaded
					LoadField(x, y, c - '0');
			}
		}

        // Runs only after the whole map is read, since both steps look up neighbours with
        // FindField.
        foreach (var f in railFields)
        {
            f.CheckIfSwitchable();
        }

        foreach (var c in cities)
        {
            c.FindOutDirections();
        }
        Singleton<TrainController>.Instance.SetStartingCity(GetStartingCity());
	}

	private void LoadField(int x, int y, int charNumber)
	{
        // Digits: 1 to 6 are rail shapes, 7 is a city and 8 a decoration; 9 falls through to a
        // vertical rail.
        if (charNumber == 8)
        {
            // Chooses one of the first two decoration prefabs and a random rotation of up to 180
            // degrees.
            int decorationIndex = UnityEngine.Random.Range(0,2);
            var decGO = (GameObject)Instantiate(decorationPrefabs[decorationIndex],new Vector3(x, -1*y), Quaternion.Euler(new Vector3(0,0,UnityEngine.Random.Range(0,180f))));
            decGO.transform.parent = railFolder.transform;

        }
        else if (charNumber == 7)
        {
            var cityGO = (GameObject)Instantiate(cityPrefab);
            cityGO.transform.parent = railFolder.transform;
            cityGO.GetComponent<CityPrefab>().Config(x,y,cityNames[cities.Count]);
            cities.Add(cityGO.GetComponent<CityPrefab>());

        }
        else
        {
            var railGO = (GameObject)Instantiate(railPrefab);
            railGO.transform.parent = railFolder.transform;
            RailsTypes type = RailsTypes.V;
            switch (charNumber)
            {
                case 1:
                    type = RailsTypes.V;
                    break;
                case 2:
                    type = RailsTypes.H;
                    break;
                case 3:
                    type = RailsTypes.Q1;
                    break;
                case 4:
                    type = RailsTypes.Q2;
                    break;
                case 5:
                    type = RailsTypes.Q3;
                    break;
                case 6:
                    type = RailsTypes.Q4;
                    break;
                default:
                    type = RailsTypes.V;
                    break;
            }
            RailField rf = new RailField(x, y, type, railGO);
            railFields.Add(rf);
            railGO.GetComponent<RailPrefab>().Config(x, y, type, rf);
        }
	}

    public CityPrefab GetStartingCity()
    {
        return cities[FIRST_CITY];
    }

    public RailField FindField(int x, int y)
    {
        // Linear search; returns null where no rail lies, including city and decoration cells.
        return railFields.Find(field => field.X == x && field.Y == y);
    }

    /// <summary>
    /// Fisher–Yates shuffle: Range(0, n + 1) picks from 0 to n, so each element may stay put.
    /// </summary>
    public static void Shuffle(List<string> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            string value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
