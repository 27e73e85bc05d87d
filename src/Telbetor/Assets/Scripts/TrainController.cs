/*
 * Runs the train as a whole. It keeps the wagon list, reads the speed keys, detects when every
 * wagon is inside or outside a city, and hands city visits to InCityManager. Cargo lives in the
 * wagons themselves, so resource totals, free space and add/remove all loop over them by type.
 * SetStartingCity places the train and opens trade; TakeOffTrain then releases the wagons one
 * after another onto the city's exit rail. Each coal tick spends one coal, or stops the train and
 * shows the game-over panel when none is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TrainController : Singleton<TrainController> {

	public GameObject cityPanel;

	public GameObject gameOverPanel;

	public GameObject statCoalGO;
	public GameObject statDistanceGO;

	public GameObject fogPrefab;

	/// <summary>
	/// Element 0 is the lead: GetWagons skips it, and the camera and the fog use its position.
	/// </summary>
	private List<Wagon> wagons;
	public float maxSpeed;
	public float startSpeed;
	private float speed;
	private int distanceMeter;
	private CityPrefab inCity;
	/// <summary>
	/// Stays true until the first TakeOffTrain. Until then Update returns before any city
	/// enter/exit detection.
	/// </summary>
	private bool beforeFirstStart = true;

	public bool IsInCity {
				get {
						if (inCity != null)
								return true;
						return false;
				}
		}

	// Use this for initialization
	void Start () {
		wagons = new List<Wagon> (transform.GetComponentsInChildren<Wagon>());
	}

	// Update is called once per frame
	void Update () {
		// R reloads scene 0 from anywhere, even while in a city.
		if (Input.GetKeyDown (KeyCode.R)) {
			Application.LoadLevel (0);		
		}

		// Speed changes and the whistle work only while not in a city.
		if (!IsInCity) {
			if (Input.GetKeyDown (KeyCode.Q)) {
				ChangeSpeed (speed + 0.5f);		
			}
			if (Input.GetKeyDown (KeyCode.A)) {
				ChangeSpeed (speed - 0.5f);		
			}
			if (Input.GetKeyDown (KeyCode.Space)) {
				SoundMaintainer.Instance.PlaySound (Sounds.ChooChoo);
			}
		}

		if (beforeFirstStart) {
			return;		
		}
		// Entering is edge-triggered: JustEnteredCity runs only on the frame the last wagon
		// arrives while inCity is null. While wagons straddle a city boundary, neither check
		// passes and inCity keeps its previous value.
		if (CheckIfFullyInCity ()) {
			if (!IsInCity) {
				inCity = wagons [0].InCity;
				JustEnteredCity ();		
			} else {
				inCity = wagons [0].InCity;
			}
		}
		if (CheckIfFullyOutsideCity ()) {
			inCity = null;		
		}
	}

	private bool CheckIfFullyInCity(){
		foreach (Wagon w in wagons) {
			if(!w.IsInCity)
				return false;		
		}
		return true;
	}

	private bool CheckIfFullyOutsideCity(){
		foreach (Wagon w in wagons) {
						if (w.IsInCity)
								return false;		
				}
		return true;
	}

	/// <summary>
	/// Clamps the new speed to [0, maxSpeed] and pushes it to every wagon. For example, with
	/// maxSpeed 3, pressing Q at speed 3 leaves the speed at 3.
	/// </summary>
	private void ChangeSpeed(float newSpeed){
		speed = newSpeed;
		if (speed > maxSpeed) {
			speed = maxSpeed;
		}
		if (speed <= 0) {
			speed = 0;
		}
		foreach (Wagon w in wagons) {
			w.ChangeSpeed(speed);		
		}
	}

	/// <summary>
	/// Places each wagon on the city's exit field, then waits 2/speed seconds before the next one,
	/// so wagons start about 2 units apart. A startSpeed of 4 gives 0.5 s gaps.
	/// </summary>
	IEnumerator StartWagons(){
		speed = startSpeed;
		float time = 2.0f/speed;
		foreach (Wagon loopWagon in wagons) {
			loopWagon.StartWagon(inCity.GetOutField, inCity.GetOutDirection);
			loopWagon.ChangeSpeed(speed);		
			yield return new WaitForSeconds(time);
		}
	}

	private void JustEnteredCity(){
		cityPanel.SetActive(true);
		InCityManager.Instance.EnterCity (inCity);
	}

	/// <summary>
	/// Does nothing outside a city. Clearing beforeFirstStart here switches on the city detection
	/// in Update.
	/// </summary>
	public void TakeOffTrain(){
		if (IsInCity) {
			StartCoroutine(StartWagons());
			cityPanel.SetActive(false);
			beforeFirstStart = false;			
		}
	}

	/// <summary>
	/// Stacks every wagon on the city's position, points the camera at the lead wagon, opens trade
	/// and shows the initial stats.
	/// </summary>
	public void SetStartingCity(CityPrefab city){
		inCity = city;
		foreach(Wagon w in wagons){
			w.transform.position = inCity.transform.position;	
		}
		Camera.main.GetComponent<CameraMaintainer> ().PrepareForStart (wagons [0]);
		InCityManager.Instance.EnterCity (inCity);
		RefreshStats ();
	}

	private void RefreshStartingStuff(){
		foreach(Wagon w in wagons){
			w.transform.position = inCity.transform.position;	
		}
	}

	/// <summary>
	/// Returns a new list of every wagon except the lead, so the list must hold at least one wagon.
	/// </summary>
	public List<Wagon> GetWagons(){
		return wagons.GetRange(1, wagons.Count-1);		
	}

	/// <summary>
	/// The new wagon is moved to the current city's position along with the others, so inCity must
	/// be set.
	/// </summary>
	public void AddWagon(Wagon w){
		wagons.Add (w);
		RefreshStartingStuff ();
	}

	/// <summary>
	/// The wagon leaves the list, so its cargo no longer counts in any total.
	/// </summary>
	public void DestroyWagon(Wagon w){
		w.DestroyMe ();
		wagons.Remove (w);
	}

	public bool AddRemoveResource(ResourcesTypes type, int ammount){		
		return AddRemoveResource (type, ammount, null);
	}

	/// <summary>
	/// A negative ammount removes and a positive one adds; either way the change is spread over
	/// matching wagons in list order. Each side checks the total first, so a partial change never
	/// happens. For example, removing 7 coal from wagons holding 5 and 4 leaves them at 0 and 2.
	/// wagonToNotCheck is skipped only when adding.
	/// </summary>
	public bool AddRemoveResource(ResourcesTypes type, int ammount, Wagon wagonToNotCheck){
		if (ammount < 0) {
			ammount *= -1;
			if(GetResourceAmmount(type) < ammount){
				return false;
			}
			else{
				foreach(Wagon w in wagons){

					if(w.typeRes == type){
						if(w.currentCapacity>=ammount){	
							w.currentCapacity -= ammount;	
							ammount = 0;
						}
						else{
							ammount -= w.currentCapacity;
							w.currentCapacity = 0;
						}
						if(ammount <= 0){
							return true;		
						}
					}
				}
			}
		}
		else{
			if(GetSpaceForResource(type, wagonToNotCheck)<ammount){
				return false;
			}
			else{
				foreach(Wagon w in wagons){
					if(w.typeRes == type && w != wagonToNotCheck){
						int temp = w.maxCapacity - w.currentCapacity;
						if(ammount <= temp){
							w.currentCapacity += ammount;
							ammount = 0;
						}
						else{
							w.currentCapacity += temp;
							ammount -= temp;
						}
						if(ammount <= 0){
							return true;		
						}
					}
				}
			}
		}
		// Reached when no wagon qualifies. For example, adding 0 returns true only if some
		// matching wagon (other than the excluded one) exists.
		return false;
	}

	public int GetResourceAmmount(ResourcesTypes type){
		int returnInt = 0;
		foreach (Wagon w in wagons) {
			if (w.typeRes == type) {
				returnInt += w.currentCapacity;		
			}
		}
		return returnInt;
	}

	public int GetSpaceForResource(ResourcesTypes type){
		return GetSpaceForResource (type, null);
	}

	public int GetSpaceForResource(ResourcesTypes type, Wagon wagonToNotCheck){
		int returnInt = 0;
		foreach (Wagon w in wagons) {
			if (w.typeRes == type && w != wagonToNotCheck) {
				returnInt += w.maxCapacity - w.currentCapacity;		
			}
		}
		return returnInt;
	}

	/// <summary>
	/// Caps the list at six wagons, lead included.
	/// </summary>
	public bool HasSpaceForAnotherWagon(){
		if (wagons.Count < 6) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Called by the isTrain wagon every few fields. Distance grows by one per tick that
	/// successfully spends coal.
	/// </summary>
	public void ConsumeCoalTick(){
		if(!AddRemoveResource(ResourcesTypes.Coal, -1)){
			BlockTrain();		
		}
		else{
			SoundMaintainer.Instance.PlaySound (Sounds.Chaga);
			distanceMeter++;
			RefreshStats();
			Instantiate(fogPrefab, wagons[0].transform.position, new Quaternion());
		}
	}

	public void RefreshStats(){
		statCoalGO.GetComponent<Text> ().text = GetResourceAmmount (ResourcesTypes.Coal).ToString();
		statDistanceGO.GetComponent<Text> ().text = distanceMeter.ToString () + "km";
	}

	/// <summary>
	/// Zeroing maxSpeed keeps Q from raising the speed again, because ChangeSpeed clamps to it.
	/// </summary>
	private void BlockTrain(){
		ChangeSpeed (0);
		maxSpeed = 0;
		gameOverPanel.SetActive (true);
	}
}
