/*
 * Shakes this object's position once, starting ShakeDelay seconds after Start and lasting
 * ShakeTime seconds, then puts it back where it began.
 */
using UnityEngine;
using System.Collections;

public class menu_CameraShake : MonoBehaviour
{
    
    //variables for whole class
    private Transform ThisTransform;

    //Shake options
    [Range(0, 5)]
    public float ShakeDelay = 3.0F;
    [Range(1, 3)]
    public float ShakeTime = 2.0F;
    [Range(0, 3)]
    public float ShakeAmount = 3;
    [Range(0, 2)]
    public float ShakeSpeed = 2.0F;

    
    private void Start()
    {
        ThisTransform = GetComponent<Transform>();
        StartCoroutine(Shake());
    }

    public IEnumerator Shake()
    {
        //variables needed for code below ton run
        Vector3 OrigPosition = ThisTransform.position;
        float ElapsedTime = 0.0F;
        yield return new WaitForSeconds(ShakeDelay);
        
        while (ElapsedTime < ShakeTime)
        {
            //actual shake code
            Vector3 RandomPoint = OrigPosition + Random.insideUnitSphere * ShakeAmount;
            // Each frame covers only the fraction Time.deltaTime * ShakeSpeed of the way toward a
            // new random point, so the motion jitters instead of jumping.
            ThisTransform.position = Vector3.Lerp(ThisTransform.position, RandomPoint, Time.deltaTime * ShakeSpeed);
            yield return null;
            // Decay example: ShakeAmount 3, ShakeTime 2 and a 0.02 s frame remove 0.06, leaving
            // 2.94. The public field itself shrinks and is not reset afterward.
            ElapsedTime += Time.deltaTime;
            //decrease shakeAmount last bit of time
            ShakeAmount -= Time.deltaTime * ShakeAmount * 2 / ShakeTime;
        }
        ThisTransform.position = OrigPosition;
        
        
    }

    

    
}
