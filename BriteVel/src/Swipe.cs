/*
 * Tracks swipe input from the first touch and from the mouse, recording start and current
 * positions and setting the trackSwipe flag. Touch is called every frame from Update, and the
 * state stays in private fields of this class.
 */
using UnityEngine;
using System;

public class Swipe : MonoBehaviour {

    bool trackSwipe;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;

    float MinSwipeDistance = 35;
    float SwipeAllowedVariance = 0.8f;

    Vector2 startMousePos;
    Vector2 currentMousePos;

	// Update is called once per frame
	void Update () {
        Touch();
	}

    void Touch()
    {
        if (Input.touches.Length > 0)
        {
            // Only the first touch is read. Any other fingers are ignored.
            Touch SwipeStep = Input.GetTouch(0);

            if (SwipeStep.phase == TouchPhase.Began)
            {
                //save began touch 2d point
                firstPressPos = new Vector2(SwipeStep.position.x, SwipeStep.position.y);
                Debug.Log(firstPressPos);
                trackSwipe = true;
            }
            if (SwipeStep.phase == TouchPhase.Moved)
            {
                //save moved touch 2d point
                secondPressPos = new Vector2(SwipeStep.position.x, SwipeStep.position.y);

                //create vector from the two points
                currentSwipe = secondPressPos - firstPressPos;

                if (currentSwipe.magnitude > MinSwipeDistance )
                {
                    // An upward swipe stops tracking only if it is longer than 35 pixels and
                    // drifts less than 0.8 horizontally. For example, (0.5, 40) qualifies but (2,
                    // 40) does not.
                    if (currentSwipe.y > 0 && Math.Abs(currentSwipe.x) < SwipeAllowedVariance)
                    {
                        trackSwipe = false;
                    }
                }

                if (SwipeStep.phase == TouchPhase.Ended)
                {
                    trackSwipe = false;
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press counts only when its x is left of the screen's right edge.
            if (Input.mousePosition.x < Screen.width)
            {
                startMousePos = Input.mousePosition;
                trackSwipe = true;
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (Input.mousePosition.x < Screen.width)
            {
                if (trackSwipe)
                {
                    // The current mouse position is updated only while trackSwipe is set.
                    currentMousePos = Input.mousePosition;
                }
            }
        }

        // Any horizontal difference between the start and current mouse positions sets trackSwipe
        // again. Equal x leaves it unchanged.
        if (startMousePos.x > currentMousePos.x)
        {
            trackSwipe = true;
        }
        else if (startMousePos.x < currentMousePos.x)
        {
            trackSwipe = true;
        }

        if (Input.GetMouseButtonUp(0))
        {

        }
    }
}
