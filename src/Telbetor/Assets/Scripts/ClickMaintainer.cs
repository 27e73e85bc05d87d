/*
 * Turns the mouse into messages for scene objects. Each frame it finds the frontmost sprite
 * collider under the cursor and uses SendMessage, which ignores objects lacking a handler. It
 * sends OnMouseHover and OnMouseHoverOff when that object changes, and OnLeftClick and
 * OnLeftRelease for the left button. It also places and scales the city name label shown while a
 * city is hovered.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickMaintainer : Singleton<ClickMaintainer>
{
    public GameObject cityNameLabel;
    public GameObject cityNameCanvas;

    private GameObject leftClickedObject;
    private GameObject hoveredObject;

    /// <summary>
    /// A default hit has no collider and converts to false, standing for nothing under the cursor.
    /// </summary>
    private RaycastHit2D nullRaycast = new RaycastHit2D();

    private RaycastHit2D frontmostRaycastHit;
    private SpriteRenderer spriteRenderer;

    // Update is called once per frame
    private void Update () 
    {
        //hover magic
        frontmostRaycastHit = GetFrontmostRaycastHit();
        if (frontmostRaycastHit)
        {
            // Messages go only on change, so an object gets one hover and one hover-off per visit,
            // not one per frame.
            if (frontmostRaycastHit.collider.gameObject != hoveredObject)
            {
                if (hoveredObject)
                {
                    hoveredObject.SendMessage("OnMouseHoverOff", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
                }

                hoveredObject = frontmostRaycastHit.collider.gameObject;
                hoveredObject.SendMessage("OnMouseHover", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            //we aren't hovering anything anymore, clear out last one
            if (hoveredObject)
            {
                hoveredObject.SendMessage("OnMouseHoverOff", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
                hoveredObject = null;
            }
        }

        // take a raycast at what mouse is hovering over
        // if clicked or released, call appropiate method

        //when button down
        if (Input.GetMouseButtonDown(0) && hoveredObject)
        {
            leftClickedObject = hoveredObject;
            leftClickedObject.SendMessage("OnLeftClick", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
        }

        //when button up
        if (Input.GetMouseButtonUp(0) && leftClickedObject)
        {
            leftClickedObject.SendMessage("OnLeftRelease", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
            leftClickedObject = null; //to not send idiotic msgs of alt-tabbing between apps
        }
    }



    private RaycastHit2D GetFrontmostRaycastHit()
    {
        var mousePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A linecast from a point to itself returns every collider overlapping that point.
        var hits = Physics2D.LinecastAll(mousePoint, mousePoint);

        if (hits.Length > 0)
        {
            int highestSLO = 0;//sorting layer order
            int[] SLOs = new int[hits.Length];//of the raycast hit
            int[] SOs = new int[hits.Length];//of the raycast hit
            int highestSO = 0;//sorting order
            int highestSOindex = 0;//sorting order

            // Every collider under the cursor is expected to carry a SpriteRenderer.
            for (int i = 0; i < hits.Length; i++)
            {
                spriteRenderer = hits[i].collider.gameObject.GetComponent<SpriteRenderer>();
                SLOs[i] = spriteRenderer.sortingLayerID;
                SOs[i] = spriteRenderer.sortingOrder;
            }

            for (int i = 0; i < SLOs.Length; i++)
            {
                if (SLOs[i] >= highestSLO)
                    highestSLO = SLOs[i];
            }

            // Picks the highest sorting order within the highest sorting layer ID; the >=
            // comparison lets a later hit win ties.
            for (int i = 0; i < SOs.Length; i++)
            {
                if (SOs[i] >= highestSO && SLOs[i] == highestSLO)
                {
                    highestSO = SOs[i];
                    highestSOindex = i;
                }
            }
            return hits[highestSOindex];
        }
        return nullRaycast;
    }

    public void ChangeCityLabel(Vector3 position, string name)
    {
        var size = Camera.main.orthographicSize;
        // The label's scale grows with the camera size so its on-screen size stays steady as the
        // camera zooms out: size 18 gives 0.042857144, and size 36 gives twice that.
        var pixelSize = size/18*0.042857144f;
        var middle = new Vector3(0, 1);

        cityNameCanvas.transform.position = position + middle;
        cityNameCanvas.transform.localScale = new Vector3(pixelSize, pixelSize);
        cityNameCanvas.SetActive(true);
        cityNameLabel.GetComponent<Text>().text = name;
    }

    public void HideCityLabel()
    {
        cityNameCanvas.SetActive(false);
    }
}
