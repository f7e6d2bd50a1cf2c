/*
 * Drives small visual effects on a Unity object, each switched on by an inspector flag: a random Z
 * tilt, a timed scale-up or scale-down, a looping scale ping-pong, and a color ping-pong on an
 * Image or Text. StartAnimation is called from both Start and OnEnable and launches one coroutine
 * per enabled flag. Separately, Update spins the transform every frame by rotationDirection and
 * rotationSpeed. A DOTween path grows the object from startScale to maxScale, then hands off to a
 * paused, endlessly looping min/max sequence that Start builds and the parameterized
 * StartYoyoScaling rebuilds. Handles to the rotation and color coroutines are kept so the stop
 * methods can end them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class all_GameObjectUtils : MonoBehaviour
{
    /// <summary>
    /// Rotation
    /// </summary>
    [Header("Rotation")]
    public bool randomZrotation = false;
    /// <summary>
    /// Update maps each value to an axis: Backward spins about +Y, Forward about -Y, Right about +Z
    /// and Left about -Z; any other value leaves the transform alone.
    /// </summary>
    public RotationDirection rotationDirection = RotationDirection.Backward;
    /// <summary>
    /// Degrees per second, scaled by Time.deltaTime in Update, so a value of 0 stops the spin even
    /// though the switch still runs.
    /// </summary>
    public float rotationSpeed;

    /// <summary>
    /// ScaleUp
    /// </summary>
    [Header("ScaleUp")]
    public bool ScaleUp = false;
    /// <summary>
    /// Seconds ScaleUpIE waits before it snaps the object to scaleUpStartSize.
    /// </summary>
    public float scaleUpStartTime;
    public float scaleUpTime = 1;
    public float scaleUpStartSize = 0;
    public float scaleUpEndSize = 1;

    /// <summary>
    /// ScaleDown
    /// </summary>
    [Header("ScaleDown")]
    public bool ScaleDown = false;
    public float scaleDownStartTime = 0;
    public float scaleDownTime = 1;
    public float scaleDownStartSize = 1;
    public float scaleDownEndSize = 0;

    /// <summary>
    /// ScalePingPong
    /// </summary>
    [Header("PingPongSize")]
    public bool pingPongScale = false;
    public float endSize = 1;
    public float startSize = 0;
    /// <summary>
    /// Seconds for each leg of the ping-pong, so one full grow-and-shrink cycle takes twice this.
    /// </summary>
    public float time = 1;
    
    /// <summary>
    /// ColorPingPong
    /// </summary>
    [Header("PingPongColor")]
    public bool pingPongColor = false;
    public bool pingPongColorText = false;
    /// <summary>
    /// Both color loops and StopColorPingPongRoutine also put the color back to this value when
    /// they end.
    /// </summary>
    public Color startColor = Color.white;  // must be set accordingly
    public Color endColor = Color.red;
    public float colorLerpSpeed = 1;

    /// <summary>
    /// Loop condition for RotateImageInZIE; RotateImageInZ sets it and ResetRotateImage clears it.
    /// </summary>
    bool rotateZ = false;


    Image image;
    Text text;

    IEnumerator rotateCoroutine;
    /// <summary>
    /// Both color starters write this one handle, so it holds whichever loop was started last, and
    /// StopColorPingPongRoutine stops only that one.
    /// </summary>
    IEnumerator colorPingPongCoroutine;

    /// <summary>
    /// StartYoyoScaling snaps the object to this scale before growing it to maxScale.
    /// </summary>
    public Vector3 startScale;
    public Vector3 maxScale;
    public Vector3 minScale;
    public bool delayInScale = false;
    public float timeTillMaxScale;
    public float timeTillMinScale;
    public float delay;

    private Sequence highlightSequence;

    private void Start()
    {
        StartAnimation();

        // SetAutoKill(false) keeps the sequence alive after it finishes so Scaling can rewind and
        // replay it; it shrinks to minScale and then grows to maxScale, loops forever and stays
        // paused until Scaling runs.
        highlightSequence = DOTween.Sequence().SetAutoKill(false);
        highlightSequence.Append(transform.DOScale(minScale, timeTillMinScale));
        highlightSequence.Append(transform.DOScale(maxScale, timeTillMaxScale));
        highlightSequence.SetLoops(-1);
        highlightSequence.Pause();
    }

    private void OnEnable()
    {
        // Only the Image is cached here; the Text is looked up lazily in StartColorPingPongText.
        image = gameObject.GetComponent<Image>();
        StartAnimation();
    }

    public void StartYoyoScaling()
    {
        transform.localScale = startScale;
        // The object grows linearly for 0.5 s, and its OnComplete callback then starts the looping
        // min/max sequence.
        transform.DOScale(maxScale, 0.5f).OnComplete(Scaling).SetEase(Ease.Linear);
    }

    public void Scaling()
    {
        try
        {
            // Rewinding before Play restarts from the first tween instead of resuming wherever the
            // sequence last stopped; any exception is only logged.
            highlightSequence.Rewind(true);
            highlightSequence.Play();
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void StartYoyoScaling(Vector3 startScale, Vector3 maxScale, Vector3 minScale, float timeTillMaxScale,
        float timeTillMinScale, bool delayInScale, float delay)
    {
        try
        {
            this.startScale = startScale;
            this.maxScale = maxScale;
            this.minScale = minScale;
            this.timeTillMaxScale = timeTillMaxScale;
            this.timeTillMinScale = timeTillMinScale;
            this.delayInScale = delayInScale;
            this.delay = delay;

            // The old sequence is killed and rebuilt because its tweens were created with the
            // previous min/max values and durations.
            if (highlightSequence != null)
            {
                highlightSequence.Kill();
                highlightSequence = DOTween.Sequence().SetAutoKill(false);
                highlightSequence.Append(transform.DOScale(this.minScale, this.timeTillMinScale));
                highlightSequence.Append(transform.DOScale(this.maxScale, this.timeTillMaxScale));
                highlightSequence.SetLoops(-1);
                highlightSequence.Pause();
            }

            StartYoyoScaling();
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
        }
       

    }
    private void StartAnimation()
    {
        if (randomZrotation)
        {
            // This replaces the whole rotation with a Z angle between 0 and 360 degrees.
            transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
        }
        if (ScaleUp)
        {
            StartCoroutine(ScaleUpIE());
        }
        if (ScaleDown)
        {
            StartCoroutine(ScaleDownIE());
        }
        if (pingPongScale)
        {
            StartCoroutine(ScalePingPongIE());
        }
        if (pingPongColorText)
        {
            StartColorPingPongText();
        }
        if (pingPongColor)
        {
            StartColorPingPong();
        }
    }

    void Update()
    {
        switch (rotationDirection)
        {
            case RotationDirection.Backward:
                transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
                break;
            case RotationDirection.Forward:
                transform.Rotate(Vector3.down * rotationSpeed * Time.deltaTime);
                break;
            case RotationDirection.Right:
                transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
                break;
            case RotationDirection.Left:
                transform.Rotate(Vector3.back * rotationSpeed * Time.deltaTime);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Counts timeCounter down from scaleUpTime and uses the elapsed fraction as t. For example,
    /// with scaleUpTime 1, sizes 0 to 1 and 0.25 s elapsed, t is 0.25 and the scale is 0.25. The
    /// final assignment lands exactly on the end size, because the last frame's t is below 1. When
    /// scaleUpTime is 0, the loop is skipped and the object jumps straight to scaleUpEndSize.
    /// </summary>
    IEnumerator ScaleUpIE()
    {
        yield return new WaitForSeconds(scaleUpStartTime);
        transform.localScale = new Vector3(scaleUpStartSize, scaleUpStartSize, scaleUpStartSize);
        float timeCounter = scaleUpTime;

        while (timeCounter > 0)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(scaleUpStartSize, scaleUpEndSize, (scaleUpTime - timeCounter) / scaleUpTime);
            timeCounter -= Time.deltaTime;
            yield return null;
        }

        transform.localScale = new Vector3(scaleUpEndSize, scaleUpEndSize, scaleUpEndSize);
        yield return null;
    }

    /// <summary>
    /// Counts up from 0 to scaleDownTime. Inside the loop only X and Y are lerped while Z is held
    /// at 1, and the final assignment then sets all three axes to scaleDownEndSize.
    /// </summary>
    IEnumerator ScaleDownIE()
    {
        yield return new WaitForSeconds(scaleDownStartTime);
        transform.localScale = new Vector3(scaleDownStartSize, scaleDownStartSize, scaleDownStartSize);
        float timeCounter = 0;



        while (timeCounter < scaleDownTime)
        {
            transform.localScale = new Vector3(Mathf.Lerp(scaleDownStartSize, scaleDownEndSize, timeCounter / scaleDownTime), Mathf.Lerp(scaleDownStartSize, scaleDownEndSize, timeCounter / scaleDownTime), 1);

            timeCounter += Time.deltaTime;
            yield return null;
        }
        transform.localScale = new Vector3(scaleDownEndSize, scaleDownEndSize, scaleDownEndSize);
        yield return null;
    }

    /// <summary>
    /// Runs one grow leg from startSize to endSize and one shrink leg back, each lasting time
    /// seconds. For example, with 0, 1 and 1 the object reaches full size at 1 s and is back to 0
    /// at 2 s. While pingPongScale stays true it starts a fresh copy of itself, so clearing the
    /// flag ends the effect after the current cycle, at startSize.
    /// </summary>
    IEnumerator ScalePingPongIE()
    {
        // start to endSize(local);
        float timeCounter = time;
        while (timeCounter > 0)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(startSize, endSize, (time - timeCounter) / time);
            timeCounter -= Time.deltaTime;
            yield return null;
        }
        transform.localScale = new Vector3(endSize, endSize, endSize);

        // endsize to start size

        timeCounter = time;
        while (timeCounter > 0)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(endSize, startSize, (time - timeCounter) / time);
            timeCounter -= Time.deltaTime;
            yield return null;
        }
        transform.localScale = new Vector3(startSize, startSize, startSize);
        if (pingPongScale)
        {
            StartCoroutine(ScalePingPongIE());
        }

        yield return null;
    }

    /// <summary>
    /// Reuses the cached Image or fetches it; a missing component only logs a warning, and the loop
    /// is started anyway.
    /// </summary>
    public void StartColorPingPong()
    {
        if (image == null)
        {
            image = gameObject.GetComponent<Image>();
            if (image == null)
            {
                Debug.LogWarning("No image component found for color pingpong");
            }
        }
        colorPingPongCoroutine = PingPongColorIE();
        StartCoroutine(colorPingPongCoroutine);
    }

    public void StartColorPingPongText()
    {
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
            if (text == null)
            {
                Debug.LogWarning("No text component found for color pingpong");
            }
        }
        colorPingPongCoroutine = PingPongColorTextIE();
        StartCoroutine(colorPingPongCoroutine);
    }

    public void StopColorPingPong()
    {
        pingPongColor = false;
        // Clearing the flag makes PingPongColorIE leave its loop. The routine then stops the
        // stored handle at the end of the frame and restores startColor on the Image.
        // pingPongColorText is not touched.
        StartCoroutine(StopColorPingPongRoutine());
    }

    IEnumerator StopColorPingPongRoutine()
    {
        yield return new WaitForEndOfFrame();
        if (colorPingPongCoroutine != null)
            StopCoroutine(colorPingPongCoroutine);
        image.color = startColor;
    }

    IEnumerator PingPongColorIE()
    {
        // Setting the flag here lets a manual StartColorPingPong run even when the inspector flag
        // was off.
        pingPongColor = true;
        float elapsedTime = 0;
        while (pingPongColor)
        {
            elapsedTime += Time.deltaTime;
            // Mathf.PingPong(x, 1) bounces between 0 and 1. At speed 1 the color is halfway at 0.5
            // s, endColor at 1 s and startColor again at 2 s; speed 2 halves that period.
            image.color = Color.Lerp(startColor, endColor, Mathf.PingPong(elapsedTime * colorLerpSpeed, 1));
            yield return null;
        }
        image.color = startColor;
        yield return null;
    }

    IEnumerator PingPongColorTextIE()
    {
        pingPongColorText = true;
        float elapsedTime = 0;
        while (pingPongColorText)
        {
            elapsedTime += Time.deltaTime;
            text.color = Color.Lerp(startColor, endColor, Mathf.PingPong(elapsedTime * colorLerpSpeed, 1));
            yield return null;
        }
        text.color = startColor;
        yield return null;
    }

    public void CrossFadeAlphaInImage(float alpha, float time)
    {
        StartCoroutine(CrossFadeAlphaInImageIE(alpha, time));
    }

    IEnumerator CrossFadeAlphaInImageIE(float alpha, float time)
    {
        // The fade follows Time.timeScale because ignoreTimeScale is false; the wait afterwards
        // only keeps the coroutine alive for the fade's duration.
        image.CrossFadeAlpha(alpha, time, false);
        yield return new WaitForSeconds(time);
    }

    public void RotateImageInZ(float speed)
    {
        rotateZ = true;
        rotateCoroutine = RotateImageInZIE(speed);
        StartCoroutine(rotateCoroutine);
    }

    /// <summary>
    /// Turns about -Z by speed times Time.deltaTime and resumes after each physics step rather than
    /// each frame, until rotateZ is cleared.
    /// </summary>
    IEnumerator RotateImageInZIE(float speed)
    {
        while (rotateZ)
        {
            transform.Rotate(Vector3.back * speed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }

    /// <summary>
    /// Resets the rotation to identity, which also discards any random Z tilt and any spin from
    /// Update.
    /// </summary>
    public void ResetRotateImage()
    {
        rotateZ = false;
        if (rotateCoroutine != null)
            StopCoroutine(rotateCoroutine);
        transform.rotation = Quaternion.Euler(0, 0, 0);
    }
}
