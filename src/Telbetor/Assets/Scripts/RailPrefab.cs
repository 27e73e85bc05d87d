/*
 * Draws a rail tile for its RailField. Config places it and picks the sprite. Hover and left-click
 * messages from ClickMaintainer show the highlight or switch the rail, after which RailField calls
 * ChangeType to redraw.
 */
using UnityEngine;

public class RailPrefab : MonoBehaviour {
	
	/// <summary>
	/// Loaded once and shared; indices 0 to 5 hold V, H and Q1 to Q4.
	/// </summary>
	private static Sprite[] rails00;
	
	private RailField itsRailField;
	
	void Awake () {
		if (rails00 == null)
		{
			rails00 = Resources.LoadAll<Sprite>("tiles/rails00");
		}
	}
	
	void Update () {
	}
	
	public void Config (int x, int y, RailsTypes type, RailField itsRailField)
	{
		this.itsRailField = itsRailField;
		transform.position = new Vector3(x, -1 * y);
		ChangeType(type);
	}

    public void ChangeType(RailsTypes type)
    {
        Sprite newSprite;
       // Unknown shapes fall back to the vertical sprite.
       switch (type)
        {
            case RailsTypes.V:
                newSprite = rails00[0];
				break;
            case RailsTypes.H:
                newSprite = rails00[1];
                break;
            case RailsTypes.Q1:
                newSprite = rails00[2];
                break;
            case RailsTypes.Q2:
                newSprite = rails00[3];
                break;
            case RailsTypes.Q3:
                newSprite = rails00[4];
                break;
            case RailsTypes.Q4:
                newSprite = rails00[5];
                break;
            default:
                newSprite = rails00[0];
                break;
        }
        transform.GetComponent<SpriteRenderer>().sprite = newSprite;
    }
	
	public void OnMouseHover()
	{
		// Only switchable rails get the highlight; hover-off hides it either way.
		if (itsRailField.Switchable)
		{
			Singleton<RailFieldHover>.Instance.Show(transform.position);
		}
	}
	
	public void OnMouseHoverOff()
	{
		Singleton<RailFieldHover>.Instance.Hide();
	}
	
	public void OnLeftClick()
	{
		if (itsRailField.Switchable)
		{
			itsRailField.Switch();
		}
	}
}
