/*
 * Fills one market row for a ThingAndPrice offer. It picks the goods icon, shows the resource name
 * and price, and wires six buttons that buy or sell through the InCityManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleGoods : MonoBehaviour {

	public Sprite[] goodsSprite;
	public GameObject wagonImageGO;

	//0 - wagon type, 1 - price
	public GameObject[] textsGOs;
	//0-2 buy; 3-5 sell
	public GameObject[] button;

	/// <summary>
	/// The sprite index follows the ResourcesTypes order, Coal 0 through Ammo 4, and the default
	/// branch reuses index 1. Each call adds to the buttons' existing listeners rather than
	/// replacing them.
	/// </summary>
	public void Config(ThingAndPrice thing){
		Sprite spriteToUse;
		switch (thing.TypeOfRes) {
		case ResourcesTypes.Coal:	spriteToUse = goodsSprite[0];
			break;
		case ResourcesTypes.Drugs:	spriteToUse = goodsSprite[1];
			break;
		case ResourcesTypes.Food:	spriteToUse = goodsSprite[2];
			break;
		case ResourcesTypes.Luxuries:	spriteToUse = goodsSprite[3];
			break;
		case ResourcesTypes.Ammo :	spriteToUse = goodsSprite[4];
			break;
		default						: 	spriteToUse = goodsSprite[1];
										break;
		}
		wagonImageGO.GetComponent<Image>().sprite = spriteToUse;
		textsGOs[0].GetComponent<Text>().text = thing.TypeOfRes.ToString();
		textsGOs[1].GetComponent<Text>().text = thing.Price.ToString();

		// Every lambda captures the same thing, so each button trades that resource at that price.
		// Buttons 0-2 buy and buttons 3-5 sell, in amounts of 1, 5 and 25.
		button[0].GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.BuyGoods(thing, 1));
		button[1].GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.BuyGoods(thing, 5));
		button[2].GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.BuyGoods(thing, 25));
		button[3].GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.SellGoods(thing, 1));
		button[4].GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.SellGoods(thing, 5));
		button[5].GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.SellGoods(thing, 25));
	}
}
