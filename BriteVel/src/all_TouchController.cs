/*
 * Polls the left mouse button each frame in Update and turns it into static events for click,
 * release, drag start, dragging, drag pause and drag end. Object events get the GameObject hit by
 * a physics ray from the main camera, or null, and UI events get every UI element under the
 * pointer. Whether a drag may begin is kept in dragAllowed, which the game-state and turn-change
 * handlers set. A listener starts moving an object with SetObjectToDrag; Update then keeps it
 * under the pointer, and on release ResetObjectPosition puts it back and clears the shared static
 * drag state through ResetFlags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class all_TouchController : MonoBehaviour {

    public static GameObject currentSelectObject; //is for handcards. setter in this class

    /// <summary>
    /// Object-variant handlers receive the single physics hit, or null, and UI-variant handlers
    /// receive every UI element under the pointer.
    /// </summary>
    public delegate void onDragEndObj(GameObject objRayCastResult);

    public delegate void onDragStart(GameObject currentSelectObject);

    public delegate void onDragStartUI(List<GameObject> uiRayCastResults);

    public delegate void onDragging(GameObject hit);

    public delegate void onDraggingUI(List<GameObject> uiRayCastResults);

    public delegate void onMouseClick(GameObject hit);

    public delegate void onMouseClickUI(List<GameObject> uiRayCastResults);

    public delegate void onMouseUp(GameObject hit);

    public delegate void onMouseUpUI(List<GameObject> uiRayCastResults);

    public delegate void onPauseDragging(GameObject hit);

    public delegate void onPauseDraggingUI(List<GameObject> uiRayCastResults);

    public bool debugMode;

    /// <summary>
    /// Screen distance in pixels the pointer must move from clickPosition before a drag begins;
    /// CheckSwipeDirection also uses it as the tolerance on the off-axis.
    /// </summary>
    public int offsetTillStartDragging;
    public int orderInLayerWhileDragging;
    /// <summary>
    /// When set, DragObject moves the dragged hierarchy to layer 2, Unity's Ignore Raycast layer,
    /// and turns off Image raycast targets, so raycasts report what lies beneath it.
    /// </summary>
    public bool ignoreRayCastWhileDragging;
    /// <summary>
    /// Set only through SetObjectToDrag and cleared by ResetFlags; while non-null and drag is true,
    /// Update moves it with the pointer.
    /// </summary>
    public static GameObject objectToDrag;
    /// <summary>
    /// Makes PauseDragging fire once per still stretch instead of every frame the pointer stays
    /// put.
    /// </summary>
    private bool draggingPaused;
    /// <summary>
    /// Lets the layer and raycast switch in DragObject run once per drag; ResetFlags clears it.
    /// </summary>
    private bool ignoringRayCast;

    public RectTransform skillInfoPopUp;

    private Canvas canvasOfObjectToDrag;
    private int objectsOriginOrderInLayer;

    public bool dragAllowed;
    /// <summary>
    /// Tracks the gesture rather than an object, so OnBeginDrag fires once per press even while no
    /// object is being moved.
    /// </summary>
    private bool startedDragging;

    public GameObject firstPressedOn;
    public bool infoPopUpClosedWithThisClick;

    /// <summary>
    /// Screen position of the latest press, used as the origin for the drag threshold and the swipe
    /// direction.
    /// </summary>
    public Vector3 clickPosition = Vector3.zero;
    /// <summary>
    /// These two are compared each frame while drag is true to tell moving from pausing.
    /// </summary>
    private Vector3 lastPointerPosition = Vector3.zero;
    private Vector3 currentPointerPosition = Vector3.zero;
    private Vector3 objectOriginPosition = Vector3.zero;

    private RaycastHit hit;

    /// <summary>
    /// Updated only once the drag threshold is passed and only for a nearly axis-aligned move;
    /// otherwise it keeps its previous value.
    /// </summary>
    public SwipeDirection currentSwipeDirection = SwipeDirection.Invalid;

    public bool allowPlayerInput = true;

    public static event onMouseUp OnMouseUp;

    public static event onMouseUpUI OnMouseUpUI;

    public static event onMouseClick OnMouseClick;

    public static event onMouseClickUI OnMouseClickUI;

    public static event onDragStart OnDragStart;

    public static event onDragStartUI OnDragStartUI;

    public static event onDragging OnDragging;

    public static event onDraggingUI OnDraggingUI;

    public static event onPauseDragging OnPauseDragging;

    public static event onPauseDraggingUI OnPauseDraggingUI;

    public static event onDragEndObj OnDragEndObj;

    /// <summary>
    /// Assigned in each Awake, so the most recently woken instance is the one reachable here.
    /// </summary>
    public static all_TouchController TouchController { get; private set; }

    /// <summary>
    /// True from SetObjectToDrag until ResetObjectPosition or ResetFlags clears it.
    /// </summary>
    public static bool drag = false;

    private void Awake() {
        TouchController = this;
        // These static subscriptions drive dragAllowed from the match's game state and turn.
        match_GameStateMachine.OnTurnChanged += OnTurnChanged;
        match_GameStateMachine.OnGameStateChanged += OnGameStateChanged;

        // Static events outlive the instance, so these six are emptied on each Awake; the other
        // dragging, pause and UI events are left as they are.
        OnDragEndObj = null;
        OnDragStart = null;
        OnDragStartUI = null;
        OnMouseClick = null;
        OnMouseClickUI = null;
        OnMouseUp = null;
        currentSelectObject = null;
    }

    /// <summary>
    /// Energy and Discard phases lock dragging, the main phase unlocks it for the local player
    /// only, the end of the game ends any drag and locks, and every other state unlocks.
    /// </summary>
    private void OnGameStateChanged(GameStates currentGameState) {
        switch(currentGameState) {
            case GameStates.EnergyPhase:
                DontAllowDragging();
                break;
            case GameStates.DiscardPhase:
                DontAllowDragging();
                break;
            case GameStates.MainPhase:
                // When another player is active, dragAllowed keeps whatever value it had.
                if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
                    AllowDragging();
                }
                break;
            case GameStates.EndGame:
                Debug.Log("OnEndGame a ad sdadadsasd asd sadsad");
                // OnDragEndObj is raised before dragging is locked, so listeners can still finish
                // a drag in progress.
                OnEndDrag();
                DontAllowDragging();
                break;
            default:
                AllowDragging();
                break;
        }
    }

    /// <summary>
    /// A turn change always starts the reset coroutine, so any object still held is put back; only
    /// the local player's turn allows dragging.
    /// </summary>
    private void OnTurnChanged(all_Player currentActivePlayer) {
        base.StartCoroutine(ResetObjectPosition());
        if(currentActivePlayer == all_PlayerController.localPlayer) {
            AllowDragging();
        } else {
            dragAllowed = false;
        }
    }

    /// <summary>
    /// Each listener and the debug log call RayCast on its own, so every one gets a fresh raycast
    /// at the current pointer position.
    /// </summary>
    public void OnPointerClick() {
        if(allowPlayerInput) {
            if(debugMode)
                Debug.Log("OnMouseClick selected object: " + RayCast());

            if(OnMouseClick != null) {
                OnMouseClick(RayCast());
            }

            if(OnMouseClickUI != null) {
                OnMouseClickUI(UiRayCast());
            }
        }
    }

    public void OnPointerClickUI() {
    }

    public void OnPointerUp() {
        if(allowPlayerInput) {
            if(debugMode)
                Debug.Log("OnMouseUp");

            if(OnMouseUp != null) {
                OnMouseUp(RayCast());
            }

            if(OnMouseUpUI != null) {
                OnMouseUpUI(UiRayCast());
            }
        }
    }

    /// <summary>
    /// Not gated by allowPlayerInput, though RayCast still returns null while input is off;
    /// UiRayCast is not gated.
    /// </summary>
    public void OnBeginDrag() {
        startedDragging = true;
        if(debugMode) {
        }

        if(OnDragStart != null) {
            OnDragStart(RayCast());
        }

        if(OnDragStartUI != null) {
            OnDragStartUI(UiRayCast());
        }
    }

    /// <summary>
    /// Called from Update only while drag is true and the pointer has moved since the previous
    /// frame.
    /// </summary>
    public void WhileDragging() {
        if(debugMode)
            Debug.Log("WhileDragging last hovered object: " + RayCast());

        if(OnDragging != null) {
            OnDragging(RayCast());
        }

        if(OnDraggingUI != null) {
            OnDraggingUI(UiRayCast());
        }
    }

    /// <summary>
    /// Called once when a moving drag first stops; it fires again only after the pointer has moved
    /// again.
    /// </summary>
    public void PauseDragging() {
        if(debugMode)
            Debug.Log("OnPauseDragging last hovered object: " + UiRayCast());

        if(OnPauseDragging != null) {
            OnPauseDragging(RayCast());
        }

        if(OnPauseDraggingUI != null) {
            OnPauseDraggingUI(UiRayCast());
        }
    }

    /// <summary>
    /// Clearing startedDragging lets the next press begin a new drag; no UI variant of drag end is
    /// raised.
    /// </summary>
    public void OnEndDrag() {
        startedDragging = false;
        if(debugMode) {
            Debug.Log("(UI)OnDragEnd last hovered object: " + UiRayCast());
            Debug.Log("(Obj)OnDragEnd last hovered object: " + RayCast());
        }

        if(OnDragEndObj != null) {
            OnDragEndObj(RayCast());
        }
    }

    /// <summary>
    /// Casts from the main camera through the mouse position and returns the first collider's
    /// GameObject; returns null when nothing is hit or allowPlayerInput is false, and the hit field
    /// keeps the latest result.
    /// </summary>
    public GameObject RayCast() {
        GameObject hitObj = null;
        if(allowPlayerInput) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast(ray, out hit)) {
                hitObj = hit.transform.gameObject;
            }
        }
        return hitObj;
    }

    /// <summary>
    /// dragAllowed becomes true for either value of set.
    /// </summary>
    public void SetAllowPlayerInput(bool set) {
        allowPlayerInput = set;
        dragAllowed = true;
    }

    public GameObject GetDraggedObject() {
        return objectToDrag;
    }

    /// <summary>
    /// Collects every UI element under the pointer in the order EventSystem.RaycastAll returns
    /// them; returns an empty list when there are none, and needs EventSystem.current.
    /// </summary>
    public List<GameObject> UiRayCast() {
        List<GameObject> hitObj = new List<GameObject>();
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        if(results.Count > 0) {
            foreach(RaycastResult r in results) {
                hitObj.Add(r.gameObject);
            }
        }

        return hitObj;
    }

    /// <summary>
    /// Each frame handles the press, then the drag threshold, then the release, then moving the
    /// held object, in that order.
    /// </summary>
    private void Update() {
        if(Input.GetMouseButtonDown(0)) {
            if(match_GameLogic.GameLogic != null) {
                match_GameLogic.GameLogic.ResetNoActionCounter();
            }
            // clickPosition is updated only after OnPointerClick, so click listeners still see the
            // previous press position there.
            firstPressedOn = RayCast();
            OnPointerClick();
            clickPosition = Input.mousePosition;
        }

        // Example: offsetTillStartDragging 20, press at (100,100), pointer at (112,116) gives a
        // distance of exactly 20, so the drag begins; the discard phase never starts one.
        if(dragAllowed && Input.GetMouseButton(0) && match_GameStateMachine.currentGameState != GameStates.DiscardPhase) {
            if(Vector3.Distance(clickPosition, Input.mousePosition) >= offsetTillStartDragging) {
                CheckSwipeDirection();

                if(!startedDragging) {
                    OnBeginDrag();
                }
            }
        }

        if(Input.GetMouseButtonUp(0)) {
            if(match_GameLogic.GameLogic != null) {
                match_GameLogic.GameLogic.ResetNoActionCounter();
            }
            OnPointerUp();

            // Either flag is enough: drag covers an object taken through SetObjectToDrag,
            // startedDragging covers a gesture that passed the threshold.
            if(drag || startedDragging) {
                OnEndDrag();
            }
            // Runs on every release, even with nothing held; it then just waits for the end of the
            // frame and calls ResetFlags.
            base.StartCoroutine(ResetObjectPosition());
        }

        if(drag) {
            lastPointerPosition = currentPointerPosition;
            currentPointerPosition = Input.mousePosition;

            // The pointer counts as moving whenever its screen position differs at all from the
            // previous frame's.
            if(lastPointerPosition != currentPointerPosition) {
                draggingPaused = false;
                WhileDragging();

                if(objectToDrag != null)
                    DragObject(objectToDrag.transform);
            } else {
                if(!draggingPaused) {
                    draggingPaused = true;
                    PauseDragging();
                }
            }
        }
    }

    /// <summary>
    /// Horizontal is tested first. Example: press at (100,100), offset 20, pointer at (150,110): x
    /// grew and the y change of 10 is within 20, so Right; at (150,150) no branch matches and the
    /// direction stays as it was.
    /// </summary>
    private void CheckSwipeDirection() {
        if(Input.mousePosition.x > clickPosition.x && Mathf.Abs(Input.mousePosition.y - clickPosition.y) <= offsetTillStartDragging) {
            currentSwipeDirection = SwipeDirection.Right;
        } else if(Input.mousePosition.x < clickPosition.x && Mathf.Abs(Input.mousePosition.y - clickPosition.y) <= offsetTillStartDragging) {
            currentSwipeDirection = SwipeDirection.Left;
        } else if(Input.mousePosition.y > clickPosition.y && Mathf.Abs(Input.mousePosition.x - clickPosition.x) <= offsetTillStartDragging) {
            currentSwipeDirection = SwipeDirection.Top;
        } else if(Input.mousePosition.y < clickPosition.y && Mathf.Abs(Input.mousePosition.x - clickPosition.x) <= offsetTillStartDragging) {
            currentSwipeDirection = SwipeDirection.Bottom;
        }
    }

    public void AllowDragging() {
        dragAllowed = true;
    }

    public void DontAllowDragging() {
        dragAllowed = false;
    }

    /// <summary>
    /// Puts every transform under the dragged object on layer 0 and turns each Image raycast target
    /// on, whatever they were before, then clears all static drag state and the battlefield target.
    /// </summary>
    private void ResetFlags() {
        if(objectToDrag != null) {
            Transform[] objects = objectToDrag.transform.GetComponentsInChildren<Transform>();
            foreach(Transform t in objects) {
                t.gameObject.layer = 0;
                if(t.GetComponent<Image>()) {
                    t.GetComponent<Image>().raycastTarget = true;
                }
            }
        }
        drag = false;
        ignoringRayCast = false;
        canvasOfObjectToDrag = null;
        objectToDrag = null;
        currentSelectObject = null;
        infoPopUpClosedWithThisClick = false;
        match_UiController.controller.DisableTargetInBattlefield();
    }

    /// <summary>
    /// is the controller currently dragging
    /// </summary>
    /// <returns>true if is dragging</returns>
    public static bool IsDragging() {
        return drag;
    }

    /// <summary>
    /// Starting point of a drag: records where the object was so a non-hand object can be snapped
    /// back, sets drag so Update starts moving it, and closes the skill popup if one exists.
    /// </summary>
    public void SetObjectToDrag(GameObject obj) {
        objectToDrag = obj;
        currentSelectObject = objectToDrag;
        canvasOfObjectToDrag = objectToDrag.GetComponentInChildren<Canvas>();
        objectOriginPosition = obj.transform.position;
        drag = true;

        if(match_SkillInfoPopup.SkillInfoPopUp != null)
            match_SkillInfoPopup.SkillInfoPopUp.CloseInfoPopUp();
    }

    /// <summary>
    /// The layer switch runs once per drag; the position follows the pointer only while
    /// match_UiController.controller exists and its follow flag is false.
    /// </summary>
    public void DragObject(Transform objectTransform) {
        if(ignoreRayCastWhileDragging && !ignoringRayCast) {
            Transform[] objects = objectTransform.GetComponentsInChildren<Transform>();
            foreach(Transform t in objects) {
                t.gameObject.layer = 2;
                if(t.GetComponent<Image>()) {
                    t.GetComponent<Image>().raycastTarget = false;
                }
            }
            ignoringRayCast = true;
        }

        if(match_UiController.controller != null && !match_UiController.controller.follow) {
            // The point is taken 10 units in front of the camera and only its x and y are used, so
            // the object keeps its own z.
            Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
            objectTransform.position = new Vector3(pos.x, pos.y, objectTransform.position.z);
        }
    }

    /// <summary>
    /// drag is cleared at once so Update stops moving the object, while objectToDrag stays set
    /// until the end of the frame for code that runs later in the same frame.
    /// </summary>
    private IEnumerator ResetObjectPosition() {
        drag = false;
        yield return new WaitForEndOfFrame();
        if(objectToDrag != null) {
            // A testSceneHandCard is left where it is, a match_CardHand goes back into the hand
            // and the hand is laid out again, and any other object snaps to the position recorded
            // by SetObjectToDrag.
            if(objectToDrag.GetComponent<testSceneHandCard>()) {
            } else if(objectToDrag.GetComponent<match_CardHand>()) {
                all_SoundController.SoundController.loopingSfxSource.Stop();
                objectToDrag.GetComponent<match_CardHand>().isInHand = true;
                ResetFlags();
                match_GameStateMachine.currentActivePlayer.GetSessionInfo().RepositionCardsInHand("touchController");
            } else {
                objectToDrag.transform.position = objectOriginPosition;
            }

            objectOriginPosition = Vector3.zero;
            // The local player's selected card is cleared only when a player controller and a
            // session exist.
            if(all_PlayerController.PlayerController != null && all_PlayerController.localPlayer.GetSessionInfo() != null) {
                all_PlayerController.localPlayer.GetSessionInfo().SetCurrentSelectedCard(null);
            }
        }
        ResetFlags();
    }

    /// <summary>
    /// GetWorldCorners returns bottom-left, top-left, top-right and bottom-right, so corner 0 gives
    /// the minimum, corner 3 the right edge and corner 1 the top edge. Example: corners projected
    /// to (100,50), (100,250), (300,250), (300,50); a pointer at (200,100) is inside and (350,100)
    /// is not, and the edges count as inside.
    /// </summary>
    public static bool IsInsideOfArea(RectTransform area) {
        Rect rect = area.rect;
        bool result = false;
        Vector3[] corners = new Vector3[4];

        area.GetWorldCorners(corners);

        if(Input.mousePosition.x >= Camera.main.WorldToScreenPoint(corners[0]).x && Input.mousePosition.x <= Camera.main.WorldToScreenPoint(corners[3]).x &&
            Input.mousePosition.y >= Camera.main.WorldToScreenPoint(corners[0]).y && Input.mousePosition.y <= Camera.main.WorldToScreenPoint(corners[1]).y) {
            result = true;
        }

        return result;
    }
}
