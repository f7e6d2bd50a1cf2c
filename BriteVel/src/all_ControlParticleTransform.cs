/*
 * Randomizes the local rotation of its GameObject each time it is enabled, and can scale a set of
 * child objects that it restores on disable. On enable and start, FlipParticle may add 180 degrees
 * per flagged axis with even odds. Then, for each axis, the RandomX/Y/Z2Values flag picks between
 * RotateParticle, which adds a random angle from 0 to the maxRange value, and
 * RotateParticleMinMax, which adds one between the min and max values. Every step adds to the
 * current angles rather than replacing them. ResizeTargetChildren records each child's scale in
 * oldScale before multiplying it, and ResetSize puts those scales back by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class all_ControlParticleTransform : MonoBehaviour
{
    [Header("Axis Flip")]
    [Tooltip("Flip Particle Randomly in Specific Axis")]
    public bool FlipX = false;
    [Tooltip("Flip Particle Randomly in Specific Axis")]
    public bool FlipY = false;
    [Tooltip("Flip Particle Randomly in Specific Axis")]
    public bool FlipZ = false;

    [Header("Rotate Random in X Axis")]
    [Tooltip("Turn ON to use min/max value")]
    public bool RandomX2Values = false;
    [Range(0, 359.9f)]
    [Tooltip("Uses from 0 to this value, Turn the Random in 2 Values OFF to use")]
    public float maxRangeXAxis = 0;
    [Range(0, 359.9f)]
    [Tooltip("Turn the Random in 2 Values ON to use")]
    public float minXAxis = 0;
    [Range(0, 359.9f)]
    public float maxXAxis = 0;

    [Header("Rotate Random in X Axis")]
    [Tooltip("Turn ON to use min/max value")]
    public bool RandomY2Values = false;
    [Range(0, 359.9f)]
    [Tooltip("Uses from 0 to this value, Turn the Random in 2 Values OFF to use")]
    public float maxRangeYAxis = 0;
    [Range(0, 359.9f)]
    [Tooltip("Turn the Random in 2 Values ON to use")]
    public float minYAxis = 0;
    [Range(0, 359.9f)]
    public float maxYAxis = 0;

    [Header("Rotate Random in X Axis")]
    [Tooltip("Turn ON to use min/max value")]
    public bool RandomZ2Values = false;
    [Range(0, 359.9f)]
    [Tooltip("Uses from 0 to this value, Turn the Random in 2 Values OFF to use")]
    public float maxRangeZAxis = 0;
    [Range(0, 359.9f)]
    [Tooltip("Turn the Random in 2 Values ON to use")]
    public float minZAxis = 0;
    [Range(0,359.9f)]
    public float maxZAxis = 0;

    public GameObject[] childrenToResize;
    /// <summary>
    /// Holds one pre-resize scale per child, in the same order as childrenToResize; ResetSize reads
    /// it by child index and then clears it.
    /// </summary>
    private List<Vector3> oldScale = new List<Vector3>();

    #region MENU BUTTONS
    /// <summary>
    /// These context menu commands, run from the component's inspector menu, only clear the
    /// serialized settings; they do not undo rotation already applied to the transform.
    /// </summary>
    [ContextMenu("Reset Flip Axes")]
    void ResetAxes()
    {
        FlipX = false;
        FlipY = false;
        FlipZ = false;
    }

    /* Rotate */
    [ContextMenu("Reset Random 2 Values in X")]
    void ResetXRand()
    {
        RandomX2Values = false;
        maxRangeXAxis = 0;
        minXAxis = 0;
        maxXAxis = 0;
    }
    [ContextMenu("Reset Random 2 Values in Y")]
    void ResetYRand()
    {
        RandomY2Values = false;
        maxRangeYAxis = 0;
        minYAxis = 0;
        maxYAxis = 0;
    }
    [ContextMenu("Reset Random 2 Values in Z")]
    void ResetZRand()
    {
        RandomZ2Values = false;
        maxRangeZAxis = 0;
        minZAxis = 0;
        maxZAxis = 0;
    }
    [ContextMenu("Reset ALL")]
    void ResetALL()
    {
        FlipX = false;
        FlipY = false;
        FlipZ = false;
        RandomX2Values = false;
        maxRangeXAxis = 0;
        minXAxis = 0;
        maxXAxis = 0;
        RandomY2Values = false;
        maxRangeYAxis = 0;
        minYAxis = 0;
        maxYAxis = 0;
        RandomZ2Values = false;
        maxRangeZAxis = 0;
        minZAxis = 0;
        maxZAxis = 0;
    }
    #endregion


    /// <summary>
    /// Unity calls OnEnable before Start, so on the first activation the flip and rotation steps
    /// run twice and their angles add up; each later re-enable adds one more round.
    /// </summary>
    void Start()
    {
        FlipParticle();
        RotateParticle();
        RotateParticleMinMax();
    }

    void OnEnable()
    {
        FlipParticle();
        RotateParticle();
        RotateParticleMinMax();
    }

    void OnDisable()
    {
        // Restoring the scales here means a later ResizeTargetChildren call starts again from the
        // unscaled values.
        ResetSize();
    }

    void FlipParticle()
    {
        // GetRandomNumber() returns only 0 or 1, so each flagged axis flips with a one-in-two
        // chance, drawn separately per axis.
        if (FlipX && GetRandomNumber() == 0)
            transform.localEulerAngles += new Vector3(180, 0);

        if (FlipY && GetRandomNumber() == 0)
            transform.localEulerAngles += new Vector3(0, 180);

        if (FlipZ && GetRandomNumber() == 0)
            transform.localEulerAngles += new Vector3(0, 0, 180);
    }

    void RotateParticle()
    {
        // A float is passed, so the float overload runs; with maxRangeXAxis 90 the X angle grows
        // by anything from 0 to 90, and a range of 0 adds nothing.
        if (!RandomX2Values)
            transform.localEulerAngles += new Vector3(GetRandomNumber(maxRangeXAxis), 0);

        if (!RandomY2Values)
            transform.localEulerAngles += new Vector3(0, GetRandomNumber(maxRangeYAxis));

        if (!RandomZ2Values)
            transform.localEulerAngles += new Vector3(0, 0, GetRandomNumber(maxRangeZAxis));
    }

    void RotateParticleMinMax()
    {
        // Arguments go max first, then min; with minXAxis 30 and maxXAxis 60 the X angle grows by
        // a value from 30 to 60.
        if (RandomX2Values)
            transform.localEulerAngles += new Vector3(GetRandomNumber(maxXAxis, minXAxis), 0);

        if (RandomY2Values)
            transform.localEulerAngles += new Vector3(0, GetRandomNumber(maxYAxis, minYAxis));

        if (RandomZ2Values)
            transform.localEulerAngles += new Vector3(0, 0, GetRandomNumber(maxZAxis, minZAxis));
    }

    int GetRandomNumber()
    {
        // Integer Random.Range excludes its upper bound, which is why the result is 0 or 1.
        return Random.Range(0, 2);
    }

    int GetRandomNumber(int max, int min = 0)
    {
        // Adding 1 makes max inclusive for integers: max 3 gives 0, 1, 2 or 3.
        return Random.Range(min, max + 1);
    }

    float GetRandomNumber(float max, float min = 0)
    {
        // Float Random.Range includes both ends, so no adjustment is made here.
        return Random.Range(min, max);
    }

    /// <summary>
    /// Stores each child's current scale before multiplying it by size; size 2 turns (1,1,1) into
    /// (2,2,2), and ResetSize later returns it to (1,1,1).
    /// </summary>
    public void ResizeTargetChildren(float size = 1)
    {
        for (int i = 0; i < childrenToResize.Length; i++)
        {
            oldScale.Add(childrenToResize[i].transform.localScale);
            childrenToResize[i].transform.localScale *= size;
        }
    }

    void ResetSize()
    {
        for (int i = 0; i < childrenToResize.Length; i++)
        {
            // Skips restoring when nothing was recorded, so disabling without a prior resize
            // leaves the children as they are.
            if (oldScale.Count > 0)
            {
                childrenToResize[i].transform.localScale = oldScale[i];
            }
        }

        oldScale.Clear();
    }
}
