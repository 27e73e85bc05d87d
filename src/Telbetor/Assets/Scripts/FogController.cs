using UnityEngine;

public class FogController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // The fog object removes itself once its animation stops. If no animation is playing, it
        // goes on the first frame.
        if (!animation.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
