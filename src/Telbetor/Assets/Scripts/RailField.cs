/*
 * Holds one rail cell's grid position and current shape, tells a wagon which rail it reaches next,
 * and lets curves be switched. The map's y grows downward, so Up is Y - 1. CheckIfSwitchable must
 * run after the whole map exists; it lists the shapes the neighbouring rails allow. Switch cycles
 * through that list and has the linked RailPrefab redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RailField
{
	private List<RailsTypes> possibleTypes;
	private int currentTypeIndex;

    public int X { get; private set; }
    public int Y { get; private set; }
    public Vector3 Position { get; private set; }
    public RailsTypes type { get; private set; }
    public bool Switchable { get; private set; }

    GameObject prefab;

    public RailField (int x, int y, RailsTypes type, GameObject prefab)
	{
		X = x;
		Y = y;
		Position = new Vector3(x, -1 * y);
		this.type = type;
        this.prefab = prefab;
	}
	
	public RailField GetNextField (WagonDirection direction)
	{
		// Each curve joins two sides: Q1 left and down, Q2 up and left, Q3 right and up, Q4 down
		// and right. TopRight takes one side and any other direction takes the other. Returns null
		// when no rail lies there.
		switch (type)
		{
		case RailsTypes.H:
			if (direction == WagonDirection.TopRight)
			{
				return FindField(Directions.Right);
			}
			else
			{
				return FindField(Directions.Left);
			}
		case RailsTypes.V:
			if (direction == WagonDirection.TopRight)
			{
				return FindField(Directions.Up);
			}
			else
			{
				return FindField(Directions.Down);
			}
		case RailsTypes.Q1:
			if (direction == WagonDirection.TopRight)
			{
				return FindField(Directions.Left);
			}
			else
			{
				return FindField(Directions.Down);
			}
		case RailsTypes.Q2:
			if (direction == WagonDirection.TopRight)
			{
				return FindField(Directions.Up);
			}
			else
			{
				return FindField(Directions.Left);
			}
		case RailsTypes.Q3:
			if (direction == WagonDirection.TopRight)
			{
				return FindField(Directions.Up);
			}
			else
			{
				return FindField(Directions.Right);
			}
		case RailsTypes.Q4:
			if (direction == WagonDirection.TopRight)
			{
				return FindField(Directions.Right);
			}
			else
			{
				return FindField(Directions.Down);
			}
		default:
			return null;
		}
	}

	private RailField FindField(Directions dir)
	{
		switch (dir)
		{
		case Directions.Up:
			return Singleton<MapMaintainer>.Instance.FindField(X, Y - 1);
		case Directions.Right:
			return Singleton<MapMaintainer>.Instance.FindField(X + 1, Y);
		case Directions.Down:
			return Singleton<MapMaintainer>.Instance.FindField(X, Y + 1);
		case Directions.Left:
			return Singleton<MapMaintainer>.Instance.FindField(X - 1, Y);
		default:
			return null;
		}
	}

    public void CheckIfSwitchable()
	{
		if ((type == RailsTypes.H) || (type == RailsTypes.V))
		{
			Switchable = false;
			return;
		}
		// Candidate shapes are gathered in the order H, V, Q1 to Q4. Example: a Q1 curve with
		// rails to its left, below and to its right gets [H, Q1, Q4] at index 1, and Switch then
		// gives Q4, H, Q1.
		possibleTypes = new List<RailsTypes>();
		
		if (FindField(Directions.Left) != null && FindField(Directions.Right) != null)
		{
			possibleTypes.Add(RailsTypes.H);
		}
		if (FindField(Directions.Up) != null && FindField(Directions.Down) != null)
		{
			possibleTypes.Add(RailsTypes.V);
		}
		if (FindField(Directions.Left) != null && FindField(Directions.Down) != null)
		{
			possibleTypes.Add(RailsTypes.Q1);
		}
		if (FindField(Directions.Up) != null && FindField(Directions.Left) != null)
		{
			possibleTypes.Add(RailsTypes.Q2);
		}
		if (FindField(Directions.Right) != null && FindField(Directions.Up) != null)
		{
			possibleTypes.Add(RailsTypes.Q3);
		}
		if (FindField(Directions.Down) != null && FindField(Directions.Right) != null)
		{
			possibleTypes.Add(RailsTypes.Q4);
		}
		
		// Switchable is decided once, so a curve switched into a straight shape stays switchable.
		if (possibleTypes.Count > 1)
		{
			Switchable = true;
			currentTypeIndex = FindCurrentTypeIndex();
		}
		else
		{
			Switchable = false;
		}
	}

	private int FindCurrentTypeIndex()
	{
		for (var i = 0; i < possibleTypes.Count; ++i)
		{
			if (possibleTypes[i] == type)
			{
				return i;
			}
		}
		// Falls back to the first candidate when the current shape is not among them.
		return 0;//shouldn't happen
	}

	public void Switch()
	{
		if (!Switchable) {
			return;
		}

		// Wraps to the start of the list after the last candidate.
		if (++currentTypeIndex >= possibleTypes.Count)
		{
			currentTypeIndex = 0;
		}
		type = possibleTypes[currentTypeIndex];

        prefab.GetComponent<RailPrefab>().ChangeType(type);
	}
}
