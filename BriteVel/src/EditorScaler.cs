/*
 * Works out scale factors for a map RectTransform from the screen resolution, measured against a
 * reference resolution and scale. Start calls SetUpScale, which only fills the factor fields. The
 * DoWork coroutine does the same after a 0.2-second wait and then writes the map's local scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorScaler : MonoBehaviour
{

    public RectTransform MapRectTransform;
    public RectTransform AreaRectTransform;

    public float scaleFactorHeight;
    public float scaleFactorWidth;
    public float otherScaler;

    public float referenceResHeight = 700;
    public float referenceResWidth  = 390;

    public float referenceScale = 5;

    void Start()
    {
        SetUpScale();
    }

    void Update()
    {

    }


    IEnumerator DoWork()
    {
        yield return new WaitForSeconds(.2f);
        // Width-to-height ratio of the map rect, used to stretch the vertical scale.
        otherScaler = MapRectTransform.rect.width / MapRectTransform.rect.height;

        // Example: a 1400-pixel height with scale 5 and reference 700 gives 1400 * 5 / 700 = 10.
        scaleFactorHeight = Screen.currentResolution.height * referenceScale  / referenceResHeight;
        scaleFactorWidth = Screen.currentResolution.width* referenceScale / referenceResWidth;

        // Y is the height factor multiplied by the aspect ratio, so a 2:1 map doubles it; z is set
        // to zero.
        MapRectTransform.localScale = new Vector3(scaleFactorWidth, scaleFactorHeight * otherScaler , 0);
    }

    void SetUpScale()
    {
        float currentWidth = Screen.currentResolution.width;
        float currentHeight = Screen.currentResolution.height;
        Debug.Log(currentHeight);

        Debug.Log("current res height: " + Screen.currentResolution.height);
        Debug.Log("current res width: " + Screen.currentResolution.width);

        otherScaler = MapRectTransform.rect.width / MapRectTransform.rect.height;

        scaleFactorHeight = currentHeight * referenceScale / referenceResHeight;
        scaleFactorWidth = currentWidth * referenceScale / referenceResWidth;
    }
}
