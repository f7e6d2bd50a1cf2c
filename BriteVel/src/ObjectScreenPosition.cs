/*
 * Places the object once at start, converting screenPosition from viewport coordinates into world
 * space.
 */
using UnityEngine;

public class ObjectScreenPosition : MonoBehaviour
{
    // Position in % of screen
    [Tooltip("Position in % of screen.")]
    public Vector3 screenPosition = Vector3.zero;

    void Start()
    {
        transform.position = Camera.main.ViewportToWorldPoint(screenPosition);
    }
}
