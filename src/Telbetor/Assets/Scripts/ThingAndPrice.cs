/*
 * A trade offer made of a resource type, a flag for whether a whole wagon is offered, and a price.
 * The price is fixed once, at construction, from the map coordinates and a random factor.
 */
using UnityEngine;

public class ThingAndPrice {
	public ResourcesTypes TypeOfRes { get; private set;}

	public bool IsWagon { get; private set;}
	
	public int Price { get; private set;}
	
	public ThingAndPrice(ResourcesTypes typeOfRes, bool isWagon, int xLoc, int yLoc)
	{
		this.TypeOfRes = typeOfRes;
		this.IsWagon = isWagon;
		this.Price = CalculatePrice(xLoc, yLoc);
	}

	/// <summary>
	/// Coal is a flat 70. Every other type starts from a base (Food 3, Ammo 10, Drugs 30, Luxuries
	/// 75), is scaled by position, multiplied when sold as a wagon, then multiplied by a random
	/// 0.8-1.5, floored at 1 and truncated.
	/// </summary>
	private int CalculatePrice(int xLoc, int yLoc)
	{
		if (TypeOfRes == ResourcesTypes.Coal) {
			return 70;
		}
		double unMultipliedPriceTemp = 0;
		switch (TypeOfRes) {
			case ResourcesTypes.Food:		unMultipliedPriceTemp = 3;
											// Example: Food at (100, 300) gives 200/200*0.7+0.7 =
											// 1.4, so the price is 3*1.4 = 4.2 before the random
											// factor, or 63 for a wagon.
											unMultipliedPriceTemp *= (Mathf.Abs(xLoc-yLoc)/200.0f)*0.7 + 0.7;
											if(IsWagon) unMultipliedPriceTemp *= 15;
											break;
			case ResourcesTypes.Ammo :		unMultipliedPriceTemp = 10;
											unMultipliedPriceTemp *= ((xLoc+yLoc)/200.0f)*0.7 + 0.7;
											if(IsWagon) unMultipliedPriceTemp *= 10;
											break;
			case ResourcesTypes.Drugs:		unMultipliedPriceTemp = 30;
											// Drugs and Luxuries get cheaper as the position term
											// grows. At x+y = 400 the factor is 1.4-1.4 = 0, and
											// the floor below lifts the price to 1.
											unMultipliedPriceTemp *= 1.4 - ((xLoc+yLoc)/200.0f)*0.7;
											if(IsWagon) unMultipliedPriceTemp *= 5;
											break;
			case ResourcesTypes.Luxuries:	unMultipliedPriceTemp = 75;
											unMultipliedPriceTemp *= 1.4 - (Mathf.Abs(xLoc-yLoc)/200.0f)*0.7;
											if(IsWagon) unMultipliedPriceTemp *= 5;
											break;
		}
		unMultipliedPriceTemp *= Random.Range(0.8f, 1.5f);
		if (unMultipliedPriceTemp < 1)
						unMultipliedPriceTemp = 1;
		return (int)unMultipliedPriceTemp; 
	}
}
