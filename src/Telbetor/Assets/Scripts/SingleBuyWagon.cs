/*
 * Fills one row of the wagon shop. It picks the wagon prefab for the entry's resource and shows
 * that prefab's sprite, the resource name and the price. The button is wired to
 * InCityManager.BuyWagon with the entry and prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleBuyWagon : MonoBehaviour {

    /// <summary>
    /// Expected to hold five prefabs in the order Coal, Drugs, Food, Luxuries, Ammo.
    /// </summary>
    public GameObject[] wagonsPrefabs;
    public GameObject wagonImageGO;
    public GameObject[] textsGOs;
    public GameObject button;

    public void Config(ThingAndPrice thing)
    {
        GameObject thingPrefab;
        switch (thing.TypeOfRes)
        {
            case ResourcesTypes.Coal:
                thingPrefab = wagonsPrefabs[0];
                break;
            case ResourcesTypes.Drugs:
                thingPrefab = wagonsPrefabs[1];
                break;
            case ResourcesTypes.Food:
                thingPrefab = wagonsPrefabs[2];
                break;
            case ResourcesTypes.Luxuries:
                thingPrefab = wagonsPrefabs[3];
                break;
            case ResourcesTypes.Ammo:
                thingPrefab = wagonsPrefabs[4];
                break;
            default:
                thingPrefab = wagonsPrefabs[0];
                break;
        }
       wagonImageGO.GetComponent<Image>().sprite = thingPrefab.GetComponent<SpriteRenderer>().sprite;
       textsGOs[0].GetComponent<Text>().text = thing.TypeOfRes.ToString();
       textsGOs[1].GetComponent<Text>().text = thing.Price.ToString();
       // AddListener adds rather than replaces, which fits rows that are created fresh and
       // configured once per redraw.
       button.GetComponent<Button>().onClick.AddListener((() => { Singleton<InCityManager>.Instance.BuyWagon(thing, thingPrefab); }));
    }
}
