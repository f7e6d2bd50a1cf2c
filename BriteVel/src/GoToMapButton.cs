/*
 * Holds an enabled flag and a target map id for a map button.
 */
using UnityEngine;


public class GoToMapButton : MonoBehaviour
{
    public bool isEnabled;
    public int roadToMapId;


    public void SetMapInMapManager() { }
}
