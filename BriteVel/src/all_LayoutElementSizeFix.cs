/*
 * Scales a LayoutElement's minimum width and height to the screen each time the object is enabled,
 * always working from the minimums captured in Awake, so repeated enables do not compound.
 */
using UnityEngine;
using UnityEngine.UI;

public class all_LayoutElementSizeFix : MonoBehaviour
{
    public bool Horizontal = false;
    public bool Vertical = false;
    LayoutElement Target = null;
    float origWidth = 0f;
    float origHeight = 0f;

    void Awake()
    {
        Target = this.GetComponent<LayoutElement>();
        origWidth = Target.minWidth;
        origHeight = Target.minHeight;
    }

    void Start()
    {
        if(this.gameObject.activeSelf)
            Resize();
    }

    void OnEnable()
    {
        Resize();
    }

    void Resize()
    {
        // Example: a screen ratio of 1, origWidth 100 and Screen.width 1096 give 1 × (100 / 0.625)
        // × (1096 / 548) = 320. An axis that is turned off gets 0.
        if (Horizontal)
            Target.minWidth = all_PlayerController.PlayerController.GetScreenRatio() * (origWidth / 0.625f) * (Screen.width / 548f);
        else
            Target.minWidth = 0;

        if (Vertical)
            Target.minHeight = all_PlayerController.PlayerController.GetScreenRatio() * (origHeight / 0.625f) * (Screen.height / 887f);
        else
            Target.minHeight = 0;
    }
}
