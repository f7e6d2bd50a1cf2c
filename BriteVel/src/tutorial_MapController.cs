/*
 * Holds the tutorial map's scene references and level sprites behind the singleton Mapmanager;
 * Awake keeps the first instance and destroys later ones, and OnEnable zeroes the status entry for
 * each area image.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class tutorial_MapController : MonoBehaviour
{
    public static tutorial_MapController Mapmanager { get; private set; }

    public GameObject SinglePlayerCanvas;

    public List<Image> areaImages;

    /// <summary>
    /// Fixed at 8 entries, so more than 8 area images make OnEnable throw.
    /// </summary>
    int[] areaStatus = new int[8];

    List<LevelSettings> StagesOnMap = new List<LevelSettings>();
    List<LevelSettings> NewStagesOnMap = new List<LevelSettings>();

    List<LevelSettings> AlreadyDrawn = new List<LevelSettings>();

    private AiFactory aiFactory;

    public GridLayoutGroup gridLayout;

    public GameObject chatCanvas;

    public ScrollRect mapScroll;
    public RectTransform mapRectTransform;

    private float currentMapWidth;
    private float currentMapHeight;
    #region Assets
    [Header("Assets")]
    public Sprite levelDoneImage;
    public Sprite levelUnDoneImage;
    public Sprite tokenSprite;
    #endregion

    void Awake()
    {
        // The early return keeps a duplicate from replacing the existing Mapmanager.
        if (Mapmanager != null && Mapmanager != this)
        {
            Destroy(gameObject);
            return;
        }
        Mapmanager = this;
    }

    // Use this for initialization
    void OnEnable()
    {
        for (int i = 0; i < areaImages.Count; i++)
        {
            areaStatus[i] = 0;
        }
    }

    void Start()
    {
    }
}
