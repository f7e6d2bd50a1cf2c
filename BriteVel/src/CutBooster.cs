/*
 * Loops a radial fill on the Cut image. After a one-second pause it drains the fill to empty, sets
 * it back to full, and then lets Update start the next cycle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CutBooster : MonoBehaviour {

    public bool Animate = true;
    public Image Cut;
    public float speed = 1;

    // Update is called once per frame
    void Update()
    {
             if (Animate)
             {
                StartCoroutine(CutB());
             }
    }



    IEnumerator CutB()
    {
        // This is cleared first so that Update does not start another copy of the coroutine on
        // each frame while this one is still running.
        Animate = false;
        yield return new WaitForSeconds(1f);
        while (Cut.fillAmount > 0)
        {
            // The fill drops by 0.01 × speed per second. At speed 1, a full drain from 1 to 0
            // takes about 100 seconds.
            Cut.fillAmount -= 0.01f * Time.deltaTime * speed;
            yield return null;
        }
        Cut.fillAmount = 1;
        Animate = true;
        yield return null;
    }
}
