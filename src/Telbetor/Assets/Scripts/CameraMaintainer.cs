/*
 * Keeps an orthographic camera fixed over the train's starting point and enlarges its size each
 * frame so the followed wagon stays in view; the size never shrinks.
 */
using UnityEngine;

public class CameraMaintainer : MonoBehaviour {

public GameObject trainToFollow;
    private float zoomLevel;
    private Vector3 startingPosition;

	void Start () {
        zoomLevel = camera.orthographicSize;
	}
	
	void Update () {
        CheckIfTrainIsGoingOutside();
	}

    public void CheckIfTrainIsGoingOutside()
    {
        Vector3 offVector = trainToFollow.transform.position - startingPosition;
        // Example: zoom 10 with the wagon 12 units right gives 12 + 8.5 = 20.5, which exceeds
        // 17.5, so zoom becomes 20.5 / 1.75, about 11.7.
        if ((Mathf.Abs(offVector.x) + 8.5f) > zoomLevel * 1.75f)
        {
            zoomLevel = (Mathf.Abs(offVector.x) + 8.5f) / 1.75f;
        }
        if ((Mathf.Abs(offVector.y) + 5f) > zoomLevel)
        {
            zoomLevel = Mathf.Abs(offVector.y) + 5f;
        }
        camera.orthographicSize = zoomLevel;
    }

    public void PrepareForStart(Wagon firstWagon)
    {
        trainToFollow = firstWagon.gameObject;
        startingPosition = trainToFollow.transform.position;
        transform.position = startingPosition + new Vector3(0,0,-10);
    }

}
