/*
 * Runs the city trading screen, with coal as the currency. EnterCity records the city. The Draw
 * methods then rebuild the rows for goods, wagons on sale or the player's wagons; each first
 * destroys the previous rows and refreshes the coal count and train stats. BuyGoods, SellGoods,
 * BuyWagon and SellWagon check TrainController for room and coal. On success they apply the
 * change, redraw, clear the error text and play a sound; otherwise they show a message through
 * ReportError.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InCityManager : Singleton<InCityManager>
{
    public GameObject CityNameGO;
    public GameObject SingleGoodsGO;
    public GameObject SingleBuyWagonGO;
    public GameObject SingleMyWagonGO;

    public GameObject[] subPanels;
    public GameObject errorTxtGO;
    public GameObject coalNumberGO;

    /// <summary>
    /// Set by EnterCity; every Draw, trade and price lookup reads it, so EnterCity must run first.
    /// </summary>
    private CityPrefab currentCity;

    public enum InCityErrors
    {
        WagonNotEmpty,
        NoSpaceForCoal,
        NoSpaceForGoods,
        NoCurrency,
        NoGoods,
        NoSpaceForWagon
    }

    /// <summary>
    /// Rows created by the latest Draw call, destroyed at the start of the next one.
    /// </summary>
    public List<GameObject> createdPanels = new List<GameObject>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void EnterCity(CityPrefab city)
    {
        if (city == null)
        {
            Debug.Log("crash");
        }
        currentCity = city;
        CityNameGO.GetComponent<Text>().text = city.CityName;
        DrawGoods();
        errorTxtGO.SetActive(false);
    }

    public void DrawGoods()
    {
        DestroyCreatedPanels();

        var resourcesForSale = currentCity.ThingsForSell;
        int counter = 0;
        foreach (var res in resourcesForSale)
        {
            if (res.IsWagon)
                continue;

            
            var go = (GameObject)Instantiate(SingleGoodsGO);
            go.transform.SetParent(subPanels[2].transform);
            go.transform.localPosition = Vector3.zero;
            // Rows stack downward 70 units apart from +60: the first sits at 60, the second at -10
            // and the third at -80.
            go.transform.Translate(new Vector3(0, counter++ * (-70) + 60));
            go.GetComponent<SingleGoods>().Config(res);
            createdPanels.Add(go);
        } 
    }

    public void DrawBuyWagons()
    {
        DestroyCreatedPanels();

        var wagonsForSale = currentCity.ThingsForSell;
        int counter = 0;
        foreach (var wagon in wagonsForSale)
        {
            if (!wagon.IsWagon)
                continue;


            var go = (GameObject)Instantiate(SingleBuyWagonGO);
            go.transform.SetParent(subPanels[2].transform);
            go.transform.localPosition = Vector3.zero;
            // Wagon rows are 40 apart from +70: 70, 30, -10.
            go.transform.Translate(new Vector3(0,counter++*(-40)+70));
            go.GetComponent<SingleBuyWagon>().Config(wagon);
            createdPanels.Add(go);
        }
    }

    public void DrawMyWagons()
    {
        DestroyCreatedPanels();
        var wagons = Singleton<TrainController>.Instance.GetWagons();
        int counter = 0;
        foreach (var wagon in wagons)
        {

            var go = (GameObject)Instantiate(SingleMyWagonGO);
            go.transform.SetParent(subPanels[3].transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.Translate(new Vector3(0, counter++ * (-40) + 70));
            // The flag tells the row whether this city lists a wagon of that type, which SellWagon
            // needs in order to look up a price.
            go.GetComponent<SingleMyWagon>().Config(wagon, CheckIfCitySellWagon(wagon.typeRes));
            createdPanels.Add(go);
        }
    }

    private bool CheckIfCitySellWagon(ResourcesTypes wagonType)
    {
        foreach (var res in currentCity.ThingsForSell)
        {
            if (res.IsWagon && res.TypeOfRes == wagonType)
            {
                return true;
            }
        }
        return false;
    }

    private void DestroyCreatedPanels()
    {
        foreach (var panel in createdPanels)
        {
            Destroy(panel);
        }
        createdPanels.Clear();

        // Refreshing here means every redraw after a trade shows the new coal amount and stats.
        coalNumberGO.GetComponent<Text>().text = Singleton<TrainController>.Instance.GetResourceAmmount(ResourcesTypes.Coal).ToString();
        Singleton<TrainController>.Instance.RefreshStats();
    }

    /// <summary>
    /// Shows one message per error in the error text, which stays visible until a successful trade
    /// or EnterCity hides it.
    /// </summary>
    public void ReportError(InCityErrors errorType)
    {
        string error;
        switch (errorType)
        {
            case InCityErrors.WagonNotEmpty:
                error = "Cannot sell non-empty wagon";
                break;
            case InCityErrors.NoSpaceForCoal:
                // Coal is the currency, hence the wording.
                error = "You don't have space for currency";
                break;
            case InCityErrors.NoSpaceForGoods:
                error = "You don't have space for goods";
                break;
            case InCityErrors.NoSpaceForWagon:
                error = "You can't have more wagons";
                break;
            case InCityErrors.NoCurrency:
                error = "You don't have enough coal";
                break;
            case InCityErrors.NoGoods:
                error = "You don't have enough goods";
                break;
            default:
                error = "Unknown error";
                break;
        }

        errorTxtGO.SetActive(true);
        errorTxtGO.GetComponent<Text>().text = error;
    }

    public void BuyGoods(ThingAndPrice thing, int quantity)
    {
        // Room for the goods is checked before coal, so a player short of both sees the space
        // error.
        if (Singleton<TrainController>.Instance.GetSpaceForResource(thing.TypeOfRes) >= quantity)
        {
            // The unit price is read from the city's cargo entry for that type, not from the
            // passed entry. Example: a unit price of 5 and a quantity of 3 give 15, so 15 coal is
            // taken and 3 goods are added.
            int price = currentCity.ThingsForSell.Find(x => x.TypeOfRes == thing.TypeOfRes && !x.IsWagon).Price*quantity;
            if (Singleton<TrainController>.Instance.GetResourceAmmount(ResourcesTypes.Coal) >= price)
            {
                Singleton<TrainController>.Instance.AddRemoveResource(ResourcesTypes.Coal, price*-1);
                Singleton<TrainController>.Instance.AddRemoveResource(thing.TypeOfRes, quantity);
                Singleton<InCityManager>.Instance.DrawGoods();
                errorTxtGO.SetActive(false);
                Singleton<SoundMaintainer>.Instance.PlaySound(Sounds.Money);
            }
            else
                Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoCurrency);
        }
        else
            Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoSpaceForGoods);
    }

    public void SellGoods(ThingAndPrice thing, int quantity)
    {

        // Selling uses the same unit price as buying, and the gained coal must fit before the
        // goods are checked. Example: 4 goods at 6 need room for 24 coal.
        int price = currentCity.ThingsForSell.Find(x => x.TypeOfRes == thing.TypeOfRes && !x.IsWagon).Price*quantity;

        if (Singleton<TrainController>.Instance.GetSpaceForResource(ResourcesTypes.Coal) >= price)
        {
            if (Singleton<TrainController>.Instance.GetResourceAmmount(thing.TypeOfRes)>= quantity)
            {
                Singleton<TrainController>.Instance.AddRemoveResource(ResourcesTypes.Coal, price);
                Singleton<TrainController>.Instance.AddRemoveResource(thing.TypeOfRes, quantity*-1);
                Singleton<InCityManager>.Instance.DrawGoods();
                errorTxtGO.SetActive(false);
                Singleton<SoundMaintainer>.Instance.PlaySound(Sounds.Money);
            }
            else
                Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoGoods);
        }
        else
            Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoSpaceForCoal);
    }

    public void BuyWagon(ThingAndPrice wagon, GameObject wagonPrefab)
    {

        if (Singleton<TrainController>.Instance.HasSpaceForAnotherWagon())
        {
            // The price comes from the city's wagon entry of that type, and the player must hold
            // at least that much coal.
            int price = currentCity.ThingsForSell.Find(x => x.TypeOfRes == wagon.TypeOfRes && x.IsWagon).Price;
            if (Singleton<TrainController>.Instance.GetResourceAmmount(ResourcesTypes.Coal) >= price)
            {
                Singleton<TrainController>.Instance.AddRemoveResource(ResourcesTypes.Coal, price * -1);
                //create wagon prefab
                GameObject newWagon = (GameObject)Instantiate(wagonPrefab);
                // The new wagon becomes a child of the train object before TrainController takes
                // it in.
                newWagon.transform.parent = Singleton<TrainController>.Instance.transform;
                Singleton<TrainController>.Instance.AddWagon(newWagon.GetComponent<Wagon>());
                // Redraws the buy list, which also refreshes the coal count.
                Singleton<InCityManager>.Instance.DrawBuyWagons();
                errorTxtGO.SetActive(false);
                Singleton<SoundMaintainer>.Instance.PlaySound(Sounds.Money);
            }
            else
                Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoCurrency);
        }
        else
            Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoSpaceForWagon);
    }

    public void SellWagon(Wagon wagon)
    {
        //player sells
        if (wagon.currentCapacity == 0)
        {
            // The refund is three quarters of the city's wagon price, rounded down by integer
            // division: a price of 10 gives 30 / 4 = 7.
            int price = currentCity.ThingsForSell.Find(x => x.TypeOfRes == wagon.typeRes && x.IsWagon).Price;
            price = (price*3)/4;
            // The wagon is passed along with the coal; if the call reports failure, the wagon is
            // kept and the coal error is shown.
            if (Singleton<TrainController>.Instance.AddRemoveResource(ResourcesTypes.Coal, price, wagon)){
                Singleton<TrainController>.Instance.DestroyWagon(wagon);
                Singleton<InCityManager>.Instance.DrawMyWagons();
                errorTxtGO.SetActive(false);
                Singleton<SoundMaintainer>.Instance.PlaySound(Sounds.Money);
            }
            else{
                Singleton<InCityManager>.Instance.ReportError(InCityErrors.NoSpaceForCoal);
            }
        }
        else
        {
            Singleton<InCityManager>.Instance.ReportError(InCityErrors.WagonNotEmpty);
        }
    }
}
