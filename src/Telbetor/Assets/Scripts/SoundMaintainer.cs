using UnityEngine;

public enum Sounds{
	Chaga,
	ChooChoo,
	Money
}

public class SoundMaintainer : Singleton<SoundMaintainer> {

	public AudioClip[] sounds;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void PlaySound(Sounds soundType){
		// The Sounds value is used as an index, so sounds must follow the enum order: Chaga,
		// ChooChoo, Money.
		audio.PlayOneShot (sounds[(int)soundType]);
	}
}
