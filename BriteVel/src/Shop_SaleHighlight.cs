/*
 * Pulses the attached Image in red. The Highlight flag (0 means fade in next, 1 means a fade is
 * running, 2 means fade out next) lets FixedUpdate start only one coroutine at a time. Each
 * coroutine steps alpha by 0.1 every 0.025 s and then flips the flag. OnEnable resets the flag so
 * re-enabling starts from a fade-in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Shop_SaleHighlight : MonoBehaviour {

    public WaitForSeconds waitTime = new WaitForSeconds(.025f);

    private Color tempAlpha;
    private int Highlight;
    private float stopCheck;
    
    void OnEnable ()
    {
        tempAlpha = Color.red;
        tempAlpha.a = 0;
        Highlight = 0;
	}
	
    void FixedUpdate ()
    {
        if (Highlight == 0)
        {
            StartCoroutine(HighlightOn());
        }
        else if (Highlight == 2)
        {
            StartCoroutine(HighlightOff());
        }


    }

    IEnumerator HighlightOn()
    {
        Highlight = 1;
        float counter = 0;
        tempAlpha = Color.red;
        tempAlpha.a = 0;

        while (counter < 1)
        {
            tempAlpha.a = counter;
            gameObject.GetComponent<Image>().color = tempAlpha;
            yield return waitTime;
            counter += .1f;
        }

        Highlight = 2;
    }

    IEnumerator HighlightOff()
    {
        Highlight = 1;
        float counter = 1;
        tempAlpha = Color.red;
        tempAlpha.a = 1;

        while (counter > 0)
        {
            tempAlpha.a = counter;
            gameObject.GetComponent<Image>().color = tempAlpha; 
            yield return waitTime;
            counter -= .1f;
        }

        Highlight = 0;
    }
}
