/*
 * Slides this UI element once along x from its current position to EndPosition, then destroys its
 * own GameObject. Elements created without Delay also set ShowAndMoveCards.counter to 0, which
 * moves the pack-opening sequence past its tearing stage.
 */
using UnityEngine;
using System.Collections;

public class MoveHorizontal : MonoBehaviour {

    RectTransform Target;
    public float StartPosition;
    public float EndPosition;
    public float EndPositionY;
    public bool Flip;
    public bool Delay;
    public float Speed;

    /// <summary>
    /// Move sets this to false and never sets it back, so each instance runs Move only once.
    /// </summary>
    public bool Animate = true;

	// Use this for initialization
	void Start () {
        Target = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Animate)
        {
            StartCoroutine(Move());
        }
	}

    IEnumerator Move()
    {
        Animate = false;
        yield return new WaitForSeconds(0.5f);
        if (Flip == false)
        {
            while (Target.anchoredPosition.x < EndPosition)
            {
                // The step per second is (End − Start) / 100 × Speed. For example, Start 0, End
                // 300 and Speed 2 give 6 units per second.
                Target.anchoredPosition += new Vector2((EndPosition - StartPosition) / 100*Speed, 0) * Time.deltaTime;
                yield return null;
            }

            // After the loop, x is set exactly to EndPosition and y to 0, which clears any
            // overshoot from the last frame's step.
            Target.anchoredPosition = new Vector2(EndPosition, 0);
            
        }
        else
        {
            // The Flip branch is for leftward moves. There End < Start, so the same formula gives
            // a negative step, and the loop runs while x is still above EndPosition.
            while (Target.anchoredPosition.x > EndPosition)
            {
                Target.anchoredPosition += new Vector2((EndPosition - StartPosition) / 100 * Speed, 0) * Time.deltaTime;
                yield return null;
            }

            Target.anchoredPosition = new Vector2(EndPosition, 0);
           
        }

        if (Delay)
        {
            // This pause grows with Speed. At Speed 4 it lasts 0.05 s.
            yield return new WaitForSeconds(0.0125f * Speed);
        }

        // Only elements without Delay write the shared counter. Delayed elements just destroy
        // themselves.
        if (!Delay)
            ShowAndMoveCards.counter = 0;
        Destroy(this.gameObject);
    }
}
