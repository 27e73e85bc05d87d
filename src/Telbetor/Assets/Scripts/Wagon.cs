/*
 * Moves one wagon from rail field to rail field and tracks which city trigger it is inside. Each
 * frame it steps toward nextRailField; on arrival it adopts that field and asks it for the
 * following field in the current direction. A wagon flagged isTrain also counts fields toward a
 * coal tick on TrainController. TrainController reads and changes the public cargo fields.
 * Movement needs StartWagon to set the field and direction, and a nonzero ChangeSpeed.
 */
using UnityEngine;

public class Wagon : MonoBehaviour {

	private const int FIELDS_PER_CONSUMPTION = 5;

	public ResourcesTypes typeRes;
	public int currentCapacity;
	public int maxCapacity;
	public bool isTrain;

	private float speed;
	private WagonDirection direction;
	private RailField currentRailField;
	private RailField nextRailField;
	/// <summary>
	/// Counts down on each field reached. Because of the post-decrement, a tick fires on the sixth
	/// arrival after each reset, not the fifth.
	/// </summary>
	private int fieldsToConsumeCoalLeft = FIELDS_PER_CONSUMPTION;
	public bool IsInCity{
		get{
			if (InCity != null) {
				return true;			
			}
			return false;
		}
	}
	public CityPrefab InCity { get; private set;}
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		// Every wagon's Update reads L, so the whole train reverses and re-targets on the same
		// frame.
		if (Input.GetKeyDown (KeyCode.L)) {
			InvertDirection();
			LookForNextDestination();
		}
		if (speed != 0 && nextRailField != null) {
			float moveDistance = speed * Time.deltaTime;
			// A wagon counts as arrived within 0.1 units. The arriving frame does not move; it
			// only switches targets.
			if(Vector3.Distance(this.transform.position, nextRailField.Position) < 0.1f){
				bool wasHorizontal = false;
				if(currentRailField.type == RailsTypes.H){
					wasHorizontal = true;
				}
				currentRailField = nextRailField;
				// On Q1 and Q3 the stored direction always ends up flipped. What differs is which
				// direction GetNextField receives: the flipped one after an H field, otherwise the
				// old one.
				if(currentRailField.type == RailsTypes.Q1 || currentRailField.type == RailsTypes.Q3){
					if(wasHorizontal){
						InvertDirection();	
					}
					LookForNextDestination();
					if(!wasHorizontal){
						InvertDirection();	
					}
				}
				else{
					LookForNextDestination();
				}
				if(isTrain){
					// The tick runs only for the isTrain wagon, so coal is spent once per train,
					// not once per wagon.
					if(fieldsToConsumeCoalLeft-- <= 0){
						fieldsToConsumeCoalLeft = FIELDS_PER_CONSUMPTION;
						TrainController.Instance.ConsumeCoalTick();	
					}
				}
			}
			else{
				this.transform.position = Vector3.MoveTowards(transform.position, nextRailField.Position, moveDistance);
				// Rotation follows the vector that remains after the move. When both components
				// are within 0.1, the rotation is left unchanged.
				RotateWagon(nextRailField.Position - this.transform.position);
			}
		}
	}

	private void RotateWagon(Vector3 moveVector){
		// The x component is checked first, so a diagonal such as (0.5, 0.5) turns the wagon to
		// 180.
		if (moveVector.x > 0.1) {
			this.transform.eulerAngles = new Vector3 (0, 0, 180);
		} else if (moveVector.x < -0.1) {
			this.transform.eulerAngles = new Vector3 (0, 0, 0);
		} else if (moveVector.y > 0.1) {
			this.transform.eulerAngles = new Vector3 (0, 0, -90);
		} else if (moveVector.y < -0.1) {
			this.transform.eulerAngles = new Vector3 (0, 0, 90);
		}
	}

	private void InvertDirection(){
		if (direction == WagonDirection.TopRight) {
			direction = WagonDirection.BottomLeft;		
		}
		else{
			direction = WagonDirection.TopRight;		
		}
	}

	private void LookForNextDestination(){
		nextRailField = currentRailField.GetNextField (direction);
	}

	private float GetEulerAngleByRailsType(RailsTypes type){
		switch(type){
		case RailsTypes.H: {return 0;}
		case RailsTypes.V: {return 90;}
		case RailsTypes.Q1: {return -45;}
		case RailsTypes.Q2: {return 45;}
		case RailsTypes.Q3: {return -45;}
		case RailsTypes.Q4: {return 45;}
		}
		return 0;
	}

	/// <summary>
	/// Snaps the wagon onto the field and targets the next one. Speed must be set separately.
	/// </summary>
	public void StartWagon(RailField newField, WagonDirection newDirection){
		direction = newDirection;
		currentRailField = newField;
		this.transform.position = currentRailField.Position;
		LookForNextDestination ();
	}

	public void ChangeSpeed(float newSpeed){
		speed = newSpeed;
	}

	private void StopWagon(){
		speed = 0;
	}

	public void DestroyMe(){
		Destroy (gameObject);
	}

	/// <summary>
	/// InCity is set only by City-tagged colliders that carry a CityPrefab. Leaving any City-tagged
	/// trigger clears it.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "City"){
			if(other.GetComponent<CityPrefab>() != null){
				InCity = other.GetComponent<CityPrefab>();
			}
		}		
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if (other.tag == "City"){
			InCity = null;
		}
	}
}
