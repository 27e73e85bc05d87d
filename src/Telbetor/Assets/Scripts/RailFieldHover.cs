/*
 * Shows a highlight sprite at a given position and hides it by disabling the renderer.
 */
using UnityEngine;

public class RailFieldHover : Singleton<RailFieldHover> 
{

	public void Show(Vector3 location)
	{
		transform.position = location;
		transform.GetComponent<SpriteRenderer>().enabled = true;
	}

	public void Hide()
	{
		transform.GetComponent<SpriteRenderer>().enabled = false;
	}
	
}
