/*
 * Shows the start-of-turn banner. ShowPanel starts a coroutine that activates the panel and picks
 * the sprite from the given text. It then flips the panel and the text image from 90° to 0° around
 * the x axis over 0.3 s, holds for 1.3 s, and flips back to 90° over 0.3 s. Finally it leaves both
 * edge-on and hides the panel. The color argument is passed but not used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//BasicMechanicTutorial

public class Tutorial_TurnController : MonoBehaviour
{
    #region Fields
    public GameObject startTurnPanel;
    public Image currentTurn;

    #endregion

    #region Methods

    public void ShowPanel(string textToShow)
    {
        StartCoroutine(SetTextAndShowStartTurnPanel(textToShow, Color.red));
    }

    IEnumerator SetTextAndShowStartTurnPanel(string textToShow, Color color)
    {
        Debug.Log("SetTextAndShow....");
        startTurnPanel.SetActive(true);

        // Only these two exact strings change the sprite; any other text keeps the current sprite.
        if (textToShow == "Enemy's turn!")
        {
            currentTurn.sprite = all_SpriteLoader.SpriteLoader.GetSprite("OpponentTurn_text");
        }
        else if (textToShow == "Your turn!")
        {
            currentTurn.sprite = all_SpriteLoader.SpriteLoader.GetSprite("YourTurn_text");
        }

        //to rotate in y axis top side first (x rotation (90-180/180-90))
        //turn back (0-90/90-0)

        //first 90 degree
        currentTurn.transform.rotation = Quaternion.Euler(90, 0, 0);
        // 90° around x puts both edge-on to the camera, so they are invisible before the flip.
        startTurnPanel.transform.rotation = Quaternion.Euler(90, 0, 0);

        float rotationTime = 0.3f;
        float timer = 0;
        while (timer < rotationTime)
        {
            // The angle falls linearly; at timer 0.15 of 0.3 it is 45°.
            currentTurn.transform.rotation = Quaternion.Euler(90 - (timer / rotationTime) * 90, 0, 0);
            startTurnPanel.transform.rotation = Quaternion.Euler(90 - (timer / rotationTime) * 90, 0, 0); ;

            timer += Time.deltaTime;

            yield return null;
        }

        // Sets exactly 0°, because the last frame of the loop may stop short of it.
        currentTurn.transform.rotation = Quaternion.Euler(0, 0, 0);
        startTurnPanel.transform.rotation = Quaternion.Euler(0, 0, 0); ;

        yield return new WaitForSeconds(1.3f);

        //turn back
        timer = 0;
        while (timer < rotationTime)
        {
            // The angle rises from 0° back toward 90°, the reverse of the opening flip.
            currentTurn.transform.rotation = Quaternion.Euler((timer / rotationTime) * 90, 0, 0);
            startTurnPanel.transform.rotation = Quaternion.Euler((timer / rotationTime) * 90, 0, 0); ;

            timer += Time.deltaTime;

            yield return null;
        }

        yield return new WaitForEndOfFrame();

        // Both end edge-on, ready for the next ShowPanel.
        startTurnPanel.transform.rotation = Quaternion.Euler(90, 0, 0);
        currentTurn.transform.rotation = Quaternion.Euler(90, 0, 0);

        startTurnPanel.SetActive(false);


        yield return null;
    }
    #endregion
}
