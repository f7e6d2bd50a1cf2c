/*
 * Fades the assigned image and text toward a target alpha over a given time. It can do this
 * directly, or from a coroutine that starts both fades and finishes after one frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TestCrossPhade : MonoBehaviour
{
    public Image testImage;
    public Text testText;

    public void ChangeTransparency(float alpha, float time)
    {
        // Passing false for ignoreTimeScale makes the fade follow Time.timeScale.
        testImage.CrossFadeAlpha(alpha, time, false);
        testText.CrossFadeAlpha(alpha, time, false);

    }


    public void ChangeTransparencyRoutine(float alpha, float time)
    { 
            StartCoroutine(TransparencyRoutine(alpha, time));  
    }


    private IEnumerator TransparencyRoutine(float alpha, float time)
    {
        testImage.CrossFadeAlpha(alpha, time, false);
        testText.CrossFadeAlpha(alpha, time, false);

        yield return null;
    }

}
