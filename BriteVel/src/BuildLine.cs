using UnityEngine;
using UnityEngine.UI;

/**
 * @brief Builds a line in the map display
 * 
 */
public class BuildLine : MonoBehaviour {

    /**
     * @brief Gets the distance between two locations
     * 
     * @param main first location
     * @param connected connected location
     * @return float distance between two
     */
    public float GetMapDistance(Location main, Location connected)
    {
        // pythagoras theorem
        float mapDist = 0;

        // Straight-line distance; points (0,0) and (3,4) give 5.
        mapDist = Mathf.Sqrt(Mathf.Pow( main.mapX - connected.mapX,2) + Mathf.Pow(main.mapY - connected.mapY,2));

        return mapDist;
    }

    // Use this for initialization
    void Start () {
	}
}
