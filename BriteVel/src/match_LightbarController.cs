/*
 * Makes a row of UI lights flash in the local player's color at random intervals. StartLightSystem
 * waits a random 0.5 to 3 seconds and starts a sweep that fades each light in turn to the full
 * color. 0.05 seconds later it starts a second sweep that fades them to 0.2 alpha, then restarts
 * itself as a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_LightbarController : MonoBehaviour {

    Color playerColor;

    public List<Image> lightbarLights = new List<Image>();

    float timeBetweenLights = .05f;

    float minRandomTime = .5f;
    float maxRandomTime = 3.0f;

    void Start()
    {
        StartCoroutine(StartLightSystem());

        // If no PlayerController exists, playerColor keeps its default of all zeros, so the lights
        // fade toward transparent black.
        if (all_PlayerController.PlayerController != null)
            playerColor = all_PlayerController.PlayerController.GetLocalPlayer().GetUserColor();
    }

    IEnumerator StartLightSystem()
    {
        float randomTime = Random.Range(minRandomTime, maxRandomTime);
        yield return new WaitForSeconds(randomTime); //Random time for every flick to make it more interesting

        StartCoroutine(TurnLightOn());

        yield return new WaitForSeconds(timeBetweenLights);

        StartCoroutine(TurnLightOff());

        StartCoroutine(StartLightSystem());

        yield return null;
    }

    IEnumerator TurnLightOn()
    {
        float elapsedTime = 0;

        // Lights change one after another, each over 0.05 seconds, so a sweep of 10 lights takes
        // about 0.5 seconds and the off sweep trails by about one light. A sweep longer than the
        // next random delay overlaps with the following cycle.
        foreach (Image im in lightbarLights)
        {
            Color startingColor = im.color;
            Color flickedColor = playerColor;

            while (elapsedTime <= timeBetweenLights)
            {
                float fraction = elapsedTime / timeBetweenLights;

                im.color = Color.Lerp(startingColor, flickedColor, fraction);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            im.color = flickedColor;
            elapsedTime = 0;
        }

        yield return null;
    }

    IEnumerator TurnLightOff()
    {
        float elapsedTime = 0;

        foreach (Image im in lightbarLights)
        {
            Color startingColor = im.color;
            Color flickedColor = new Color(playerColor.r, playerColor.g, playerColor.b, .2f);

            while (elapsedTime <= timeBetweenLights)
            {
                float fraction = elapsedTime / timeBetweenLights;

                im.color = Color.Lerp(startingColor, flickedColor, fraction);
                elapsedTime += Time.deltaTime;

                yield return null;
            }
            elapsedTime = 0;
            im.color = flickedColor;
        }
        yield return null;
    }
}
