/*
 * Fills one row for an owned wagon: it copies the wagon's sprite, shows its resource and fill as
 * [current/max] (for example "[3/10]"), and either wires the sell button to InCityManager or hides
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleMyWagon : MonoBehaviour {

	public GameObject wagonImageGO;
	
	//0 - wagon type, 1 - ammount
	public GameObject[] textsGOs;
	
	public GameObject button;

	public void Config(Wagon wagon, bool isSellable){
		wagonImageGO.GetComponent<Image>().sprite = wagon.GetComponent<SpriteRenderer>().sprite;
		textsGOs[0].GetComponent<Text>().text = wagon.typeRes.ToString();
		textsGOs[1].GetComponent<Text>().text = "["+wagon.currentCapacity+"/"+wagon.maxCapacity+"]";

		if(isSellable)
			button.GetComponent<Button>().onClick.AddListener(()=>InCityManager.Instance.SellWagon(wagon));
		else button.SetActive(false);
	}
}
