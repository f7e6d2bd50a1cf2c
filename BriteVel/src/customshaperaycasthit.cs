using UnityEngine;
using UnityEngine.UI;

/**
 * @class CustomShapeRaycastHit
 * @brief Raycasts a collision for the UI location button to get the click action
 */
[RequireComponent(typeof(RectTransform), typeof(Collider2D))]
public class CustomShapeRaycastHit : MonoBehaviour, ICanvasRaycastFilter {

    /// <summary>
    /// Map ID this button stands for; SetMapInMapManager compares it with the last visited map.
    /// </summary>
    public int mapID;   //!< sets the mapid of which map to change to 12 , 14

    Collider2D myCollider;              //!< the collider of the UI button
    RectTransform rectTransform;        //!< transform of the UI button

    /**
     * @brief Gets the collider and RectTransform
     * 
     */
    private void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }

    /**
     * @brief Checks if a location point has been clicked on
     * 
     * @param screenPos click position
     * @param eventCamera camera of the event collider
     * @return true Click point is valid
     */
    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        var worldPoint = Vector3.zero;
        // Fails if the screen point cannot be projected onto the rectangle's plane, which rejects
        // the hit.
        bool RayHit = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera,
            out worldPoint);

        if (RayHit)
        {
            // Only points inside the 2D collider count, so clicks in transparent corners of the
            // rect pass through.
            RayHit = myCollider.OverlapPoint(worldPoint);
        }
        return RayHit;
    }

    /**
     * @brief Closes the map selection when the current map is clicked
     * 
     */
    public void SetMapInMapManager()
    {
        // prevents it from changing maps unless clicked on the current map
        if (all_StageDataController.StageDataController.lastLocation.map != mapID)
            return;
        else
            GameObject.Find("MapController").GetComponent<all_MapController>().CloseMapSelection();
    }
}
