/*
 * A scene test harness. testScript runs experiments chosen by inspector flags: a hand of cards
 * spread along the bottom of the view, a map object, line-renderer paths and an image cross-fade.
 * testSceneHandCard sits on each card and listens to the touch controller's static drag and
 * release events to lift a card out of the hand and then reinsert it or return it. Start always
 * builds a random road map and requests skills when a connection controller exists. AddHandCard,
 * RemovedCard and the insertions keep listOfCardsInHand in order, then lay it out again with
 * RepositionCardsInHand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class testSceneHandCard : MonoBehaviour
{
    public testScript reference;

    void Start()
    {
        // Static events are used here, so every card instance receives every drag and release.
        all_TouchController.OnDragStartUI += OnDragStart;
        all_TouchController.OnMouseUpUI += OnMouseUp;
    }

    void OnDragStart(List<GameObject> uiHitList)
    {
        // A drag starts only when something was hit, nothing is already being dragged, and the
        // first hit's parent carries this card; the card is then removed from the hand.
        if (uiHitList.Count > 0)
            if (!all_TouchController.drag)
                if (uiHitList[0].transform.parent.GetComponent<testSceneHandCard>() == this)
                {
                    all_TouchController.TouchController.SetObjectToDrag(gameObject);
                    reference.RemovedCard(gameObject);
                }
    }

    void OnMouseUp(List<GameObject> uiHitResults)
    {
        // Releasing the dragged card over no UI puts it back at the end of the hand on the main
        // camera's testScript.
        if (all_TouchController.currentSelectObject == gameObject)
            if (uiHitResults.Count == 0)
            {
                Camera.main.GetComponent<testScript>().AddHandCard(gameObject);
                Camera.main.GetComponent<testScript>().RepositionCardsInHand();

            }

        // Releasing over this card inserts the dragged object at this card's index. Both branches
        // do the same, so this card and those after it move one place right.
        if (uiHitResults.Count > 0)
            if (uiHitResults[0].transform.parent.gameObject.GetComponent<testSceneHandCard>() == this)
            {
                testScript scriptRef = Camera.main.GetComponent<testScript>();

                // left
                if (all_TouchController.currentSelectObject.transform.position.x < transform.position.x)
                {
                    for (int i = 0; i < scriptRef.listOfCardsInHand.Count; i++)
                        if (scriptRef.listOfCardsInHand[i] == gameObject)
                        {
                            Debug.Log("add left");
                            scriptRef.listOfCardsInHand.Insert(i, all_TouchController.currentSelectObject);
                            scriptRef.RepositionCardsInHand();
                            break;

                        }
                }
                //right
                else
                {
                    for (int i = 0; i < scriptRef.listOfCardsInHand.Count; i++)
                        if (scriptRef.listOfCardsInHand[i] == gameObject)
                        {
                            Debug.Log("add right");
                            scriptRef.listOfCardsInHand.Insert(i, all_TouchController.currentSelectObject);
                            scriptRef.RepositionCardsInHand();
                            break;
                        }

                }
            }
          
    }

}

public class testScript : MonoBehaviour {

    public GameObject toTest;
    public bool test = false;

    [Header("Test moving cards in List")]
    public bool testDynamicHandCards;
    public GameObject cardPrefab;
    public List<GameObject> listOfCardsInHand = new List<GameObject>();
    public bool triedToRemove = false;
    public bool isSorting;
    public bool added;

    [Header("Test Map")]
    public bool testMaps;
    public GameObject map;
    public float lerpTime = 1;
    public List<Vector3> positions = new List<Vector3>();

    [Header("LineRenderer")]
    public bool testLineRenderer;
    public bool useObjectPositions;
    public bool useMousePosition;
    public GameObject lineStart;
    LineRenderer lineRenderer;
	Renderer renderer;
    public List<LineRenderer> lineRendererList = new List<LineRenderer>();
    public List<Transform> places = new List<Transform>();

    public float lineThickness = 1;
    public int segments = 1;

    public PathRenderer.RoadMap roadMap = new PathRenderer.RoadMap();

    [Header("CrossAlpha")]
    public bool testCrossAlpha;
    public Image testImage;

	[Header("Test \"next test here\"")]
	public bool testNextTest;
	public Material lineRenderMat;


    // Use this for initialization
    void Start () {

        roadMap.lineThicknes = 1;
        positions.Clear();
        // Integer Random.Range excludes its maximum, so this gives 5 to 14 points with x and y in
        // -30..29 and z fixed at 10.
        int pointCount = Random.Range(5, 15);
        for (int i = 0; i < pointCount; i++)
            positions.Add(new Vector3(Random.Range(-30, 30), Random.Range(-30, 30), 10));

        roadMap.AddLine(positions,lineRenderMat);

		if (all_ConnectionController.Connectioncontroller != null)
	        all_ConnectionController.Connectioncontroller.GetAllSkills();

        // Start runs only the first enabled flag among hands, maps and line renderer; cross alpha
        // is checked separately in Update.
        if(testDynamicHandCards) // hand cards in hand to check position
        {
            // Five cards are built, each pointed back at this script so it can report its own
            // removal.
            for (int i = 0; i < 5; i++)
            {
                GameObject currCard = Instantiate(cardPrefab, Vector3.zero, Quaternion.identity);
                currCard.GetComponent<testSceneHandCard>().reference = this;
                listOfCardsInHand.Add(currCard);
            }
            RepositionCardsInHand();
        }
        else if(testMaps) // random paths from one point to another for the paths for the map
        {
            map.SetActive(true);
        }
        else if (testLineRenderer) // move a line renderer to a particular point
        {
            lineStart.SetActive(true);
            if (lineRenderer == null)
            {
                lineRenderer = lineStart.GetComponent<LineRenderer>();
                renderer = lineStart.GetComponent<Renderer>();
            }
        }

    }
	
	void Update () {

        if (testCrossAlpha) // testing cross alpha
        {
            if (Input.GetKeyDown(KeyCode.I))
            {
                testImage.CrossFadeAlpha(1, 1, false);
                testImage.GetComponent<TestCrossPhade>().ChangeTransparencyRoutine(1, 1);

            }
            if (Input.GetKeyDown(KeyCode.O))
            {
                testImage.CrossFadeAlpha(0, 1, false);
                testImage.GetComponent<TestCrossPhade>().ChangeTransparency(0,1);
            }            
        }

        if (test){
            
            test = false;
        }

        if(testLineRenderer)
        {
            float totalDistance = 0;
            lineRenderer.SetWidth(lineThickness, lineThickness);

            // One vertex is placed per transform, and the summed segment lengths become the
            // texture's horizontal tiling. Example: (0,0,0) to (3,4,0) gives a distance of 5 and a
            // scale of 5.
            if (useObjectPositions) // draw path following a list of game objects 
            {
                lineRenderer.SetVertexCount(places.Count);
                for (int i = 0; i < places.Count; i++)
                {
                    if (i > 0)
                        totalDistance += Vector3.Distance(places[i - 1].transform.position, places[i].transform.position);

                    lineRenderer.SetPosition(i, places[i].position);
                }

                Debug.Log("Distance: " + totalDistance);

                renderer.material.mainTextureScale = new Vector2(totalDistance, 1);
            }
            else if (!useObjectPositions && !useMousePosition) // path following vectors in a list
            {
                // Each frame destroys last frame's segment objects and builds one two-point
                // LineRenderer per consecutive pair, so n positions give n-1 objects. Distances
                // use Vector2, which ignores z, and the loop adds only up to the second-to-last
                // point. Example: with 3 points, only 0→1 is summed.
                foreach (LineRenderer oldRenderer in lineRendererList)
                    if (oldRenderer != null)
                        Destroy(oldRenderer.gameObject);
                lineRendererList.Clear();
                for (int i = 0; i < positions.Count - 1; i++)
                {
                    LineRenderer auxLinerenderer = new GameObject("auxLine").AddComponent<LineRenderer>();
                    auxLinerenderer.SetVertexCount(2);
                    auxLinerenderer.SetPosition(0, positions[i]);
                    auxLinerenderer.SetPosition(1, positions[i + 1]);
                    lineRendererList.Add(auxLinerenderer);

                    if (i > 0)
                        totalDistance += Vector2.Distance(positions[i - 1], positions[i]);                  
                    Debug.Log("Distance: " + totalDistance);

                    lineRenderer.SetPosition(i, positions[i]);
                    
                }

                renderer.material.mainTextureScale = new Vector2(totalDistance,1);
            }
            else if (useMousePosition) // draw a path closest to the mouse position
            {
                lineRenderer.SetVertexCount(2);

                lineRenderer.SetPosition(0, lineStart.transform.position);
                lineRenderer.SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition));

                // The tiling is the distance from lineStart to the mouse's world point, truncated
                // to a whole number.
                renderer.material.mainTextureScale = new Vector2((int)Vector2.Distance(lineStart.transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition)), 1);
            }
        }

    }

    public void RepositionCardsInHand()
    {
        float ofset = 0;
        float height = 0;

        // Up to four cards are spaced 0.22 viewport units apart, and more are spaced 0.196 apart;
        // the height is 0.055 either way.
        if (listOfCardsInHand.Count <= 4)
        {
            ofset = 0.22f;
            height =  0.055f;
        }
        else
        {
            ofset = 0.196f;
            height =  0.055f;
        }

        // Cards are scaled first because the width below reads card 0's new scale; an empty list
        // would throw at that index.
        for (int i = 0; i < listOfCardsInHand.Count; i++)
            SetCardSize(listOfCardsInHand[i].gameObject);


        // The hand's half width is taken as (n-1) times half a card's scale, in world units.
        // Example: 5 cards at scale 1.12 give 4 × 0.56 = 2.24 units left of the centre at depth
        // 14.5, which is converted back to a viewport x as the start.
        float totalWith = ((listOfCardsInHand.Count - 1) * (listOfCardsInHand[0].transform.localScale.x / 2));
        float middle =  Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 14.5f)).x;

        totalWith = middle - totalWith;
        totalWith = Camera.main.WorldToViewportPoint(new Vector3(totalWith, 0, 14.5f)).x;

        for (int i = 0; i < listOfCardsInHand.Count; i++)
            listOfCardsInHand[i].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(totalWith + (i * ofset), height, 14.5f));

    }
         
    void SetCardSize(GameObject card)
    {
        // The scale depends on the size of the whole hand: 1.25 for up to four cards, 1.12 for
        // more.
        if (listOfCardsInHand.Count <= 4)
        {
            RectTransform rectTransform = card.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(1.25f, 1.25f, 1.25f);

        }
        else 
        {
            RectTransform rectTransform = card.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(1.12f,1.12f,1.12f);
        }
    }

    public void AddHandCard(GameObject card)
    {
        listOfCardsInHand.Add(card);
        RepositionCardsInHand();

    }

    public void RemovedCard(GameObject card){

        // Only the first occurrence is removed, and layout is skipped when the hand becomes empty,
        // since RepositionCardsInHand reads the first card.
        listOfCardsInHand.Remove(card);
        if (listOfCardsInHand.Count > 0)
            RepositionCardsInHand();
    }
}
