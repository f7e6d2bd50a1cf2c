/*
 * Animates a pooled card-back object for the opponent's hand: drawing along a path of scene
 * waypoints, moving to a hand slot, fading out toward a play area, or spinning into the discard
 * vortex. Path and slot positions come from the children of two named scene objects and are read
 * on Start and again on each OnEnable. These must exist before AnimDraw, DrawCardIE or the reorder
 * code runs. Fades adjust the opponent's match_OpponentInfo through SetCardstoPlay, and a finished
 * fade returns the object to ObjPoolManager. A discard destroys the object instead.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class DrawEnemyCard : MonoBehaviour {

	/// <summary>
	/// Positions of the DrawEnemyPositions children, in hierarchy order; DrawCardIE overwrites
	/// index 3, so at least four children are required.
	/// </summary>
	Vector3[] WayPoints;
	/// <summary>
	/// Hand slot positions: their x values give slot offsets, and the y of the first entry is used
	/// as the hand row height everywhere.
	/// </summary>
	Vector3[] EndPoints;
	SpriteRenderer CardBack;
	Sequence drawSec;



	void Awake() {			
		// The subscription outlives deactivation by the pool, since it is removed only in
		// OnDestroy; that is why the handler checks activeSelf.
		all_SceneController.OnSceneWillChange += OnSceneWillChange;
	}

	void OnDestroy() {
		all_SceneController.OnSceneWillChange -= OnSceneWillChange;
	}

	void Start() {

		if(GameObject.Find("DrawEnemyPositions")) {
			AddWaypoints();
		}
		if(GameObject.Find("DrawEnemyEndPositions")) {
			AddEndPoints();
		}
		CardBack = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// OnEnable runs before Start on first activation and again each time the pool reactivates the
	/// object, so positions and the sprite are re-read on every reuse.
	/// </summary>
	void OnEnable () {
		if(GameObject.Find("DrawEnemyPositions")) {
			AddWaypoints();
		}
		if(GameObject.Find("DrawEnemyEndPositions")) {
			AddEndPoints();
		}		
		CardBack = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
	}

	void OnSceneWillChange()	{
		if (gameObject.activeSelf) {
			// return object to pool
			ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.EnemyCardDraw);
		}
	}

	public void SetLayer(int value) {
		// A larger hand count gives a lower sorting order, e.g. 3 cards gives 97.
		CardBack.sortingOrder = 100 - value;
	}

	void AddWaypoints() {
		var mom = GameObject.Find("DrawEnemyPositions");
		List<GameObject> kids = new List<GameObject>();
		foreach (Transform child in mom.transform) kids.Add(child.gameObject);
		List<Vector3> positions = new List<Vector3>();
		for (int i = 0; i < kids.Count; i++) positions.Add(kids[i].transform.position);		
		WayPoints = positions.ToArray();		
	}

	void AddEndPoints() {
		var mom = GameObject.Find("DrawEnemyEndPositions");
		List<GameObject> kids = new List<GameObject>();
		foreach (Transform child in mom.transform) kids.Add(child.gameObject);
		List<Vector3> positions = new List<Vector3>();
		for (int i = 0; i < kids.Count; i++) positions.Add(kids[i].transform.position);		
		EndPoints = positions.ToArray();	
	}

	/// <summary>
	/// When newcard is false, the card starts hidden at the first waypoint and later flies to its
	/// slot; when true, it is placed at the last waypoint and only the hand is reordered.
	/// </summary>
	public void AnimDraw(int numberOfCardsinHand, bool newcard = false ) {	
		CardBack.color = Color.white;
		SetLayer(numberOfCardsinHand);
		if (!newcard) {
			// A zero-duration fade hides the card at once; DrawCardIE fades it back in.
			CardBack.DOFade(0, 0f);
			transform.position = WayPoints[0];		

			SetLastPostion(numberOfCardsinHand);
		}
		else {
			transform.position = WayPoints[WayPoints.Length-1];			
			all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().ReorderEnemyHand();
		}
	}

	/// <summary>
	/// Finds the x of the leftmost slot in a centred row, using spacing 24.96/(3.5805*n) with n at
	/// least 4. For 5 cards the spacing is about 1.394 and the result is -1.394*2 ≈ -2.79; for 2
	/// cards the spacing is about 1.743 and the result is -1.743*0.5 ≈ -0.87.
	/// </summary>
	void SetLastPostion(int totalcards) {
		int posIndex = 0;
		float postposition,startPost;
		if(totalcards < 4) {
			startPost = 24.96f/(3.5805f*4);
		} 
		else {
			startPost = 24.96f/(3.5805f*totalcards); //24.96 is max hand slot, 3.5805 is the scale factor of the cards
		}
		
		if(totalcards % 2 == 1) {
			postposition = -startPost*(totalcards/2);
		}
		else {
			postposition = -startPost*((totalcards/2) - 0.5f);
		}		
		// Without this, 0 cards would take the even branch and give a positive offset,
		// -startPost*(-0.5).
		if(totalcards == 0) postposition = 0;
		StartCoroutine(DrawCardIE(postposition));
	}

	IEnumerator DrawCardIE(float value) {
		yield return new WaitForSeconds(0.3f);
		// Completes any running sprite tween first, so the instant fade from AnimDraw cannot
		// override the fade-in.
		CardBack.DOKill(true);
		CardBack.DOFade(1, 0.4f);
		// The fourth waypoint becomes the path target; the change stays in the array for later
		// draws.
		WayPoints[3] = new Vector3(value, EndPoints[0].y, 0);
		
		
		drawSec = DOTween.Sequence();
		drawSec.Append(transform.DOPath(WayPoints, 1f, PathType.CatmullRom, PathMode.Full3D, 10, Color.white).SetEase(Ease.OutQuint));
		// The hand is reordered while the path has just started, not after it finishes.
		all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().ReorderEnemyHand();
		yield return drawSec.WaitForCompletion();
	}
	

	/// <summary>
	/// For an even count, slots mirror around the centre. With 4 cards, middle is 2: position 0
	/// gets EndPoints[1].x, 1 gets EndPoints[0].x, 2 gets -EndPoints[0].x and 3 gets
	/// -EndPoints[1].x. EndPoints therefore needs maxcards/2 entries.
	/// </summary>
	public void ReorderEnemyCardHand(int cardpostion, int maxcards) {
		if(maxcards % 2 == 0) {
			int middle = maxcards/2;
			//move left/ right
			if(cardpostion < middle) {
				transform.DOMove(new Vector3(EndPoints[middle-1-cardpostion].x, EndPoints[0].y), 1f);
			}

			else {
				transform.DOMove(new Vector3(-EndPoints[cardpostion-(maxcards/2)].x, EndPoints[0].y), 1f);
				
			}
		}
		else {
			// For an odd count, x uses unit spacing from integer maths: with 5 cards, position 0
			// goes to 2 and position 4 to -2.
			transform.DOMove(new Vector3((maxcards-1)/2-cardpostion, EndPoints[0].y), 1f);
			
		}
	}

	/// <summary>
	/// On the fading path, SetCardstoPlay(-1) runs once the whole sequence completes. Any area
	/// outside the three listed cases adds no fade, so nothing in the sequence returns the card to
	/// the pool.
	/// </summary>
	public void FadeOutCard(bool returnNow, AreaType area = AreaType.None, int delay = 0) {

		if (!returnNow) {
		
		    Sequence fadeout = DOTween.Sequence();
			transform.DOKill(true);

			// The first tween only spends the delay in seconds; with delay 0 it takes no time.
			fadeout.Append(transform.DOMove(transform.localPosition, 1f * delay));

			switch (area) {
				case AreaType.AttackerArea:
					fadeout.Append(transform.DOMove(new Vector3(0, 1.3f, 0), 0.5f));
			
					fadeout.Append(CardBack.DOFade(0, 0.75f).OnComplete(() => {
						FadeOutCard(true);
                    }))
                    .OnComplete(ReduceSetCardstoPlay);
			
					break;

				case AreaType.SupporterArea:
					fadeout.Append(transform.DOMove(new Vector3(0, 3f, 0), 0.5f));

					fadeout.Append(CardBack.DOFade(0, 0.75f).OnComplete(() => {
						FadeOutCard(true);
                    }))
                    .OnComplete(ReduceSetCardstoPlay);
					break;

				case AreaType.None:
					fadeout.Append(transform.DOMove(new Vector3(0, 10f, 0), 0.5f));

					fadeout.Append(CardBack.DOFade(0, 1.5f).OnComplete(() => {
						FadeOutCard(true);
                    }))
                    .OnComplete(ReduceSetCardstoPlay); 
					break;

				default:
					break;
				
			}           
			
		}
        else  // no fading, return to pool
        {
            // return object to pool
            ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.EnemyCardDraw);
        }
    }

    /// <summary>
    /// Works like the None case of FadeOutCard, except the move to (0,10) itself lasts delay
    /// seconds and the fade is 0.75s.
    /// </summary>
    public void RemoveFadeoutCard(bool returnNow, int delay = 0)
    {
        if (!returnNow)
        {
            Sequence fadeout = DOTween.Sequence();
            transform.DOKill(true);
            fadeout.Append(transform.DOMove(new Vector3(0, 10), 1 * delay));
            fadeout.Append(CardBack.DOFade(0, 0.75f).OnComplete(() => {
                FadeOutCard(true);
            }))
            .OnComplete(ReduceSetCardstoPlay);
        }
        else  // no fading, return to pool
        {
            // return object to pool
            ObjPoolManager.Manager.ReturnObject(gameObject, ObjectType.EnemyCardDraw);
        }
    }

    public void MoveToHandPos(Vector3 position, float speed)
    {
        transform.DOKill(true);
        // Appends to the sequence built in DrawCardIE, so a draw must have run before this is
        // called.
        drawSec.Append(transform.DOMove(position, speed));
    }

    public void KillTweens()
    {
        // Passing false stops the tweens where they are, without jumping them to their end values.
        transform.DOKill(false);
    }

    void ReduceSetCardstoPlay()   {
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().SetCardstoPlay(-1);
    }

    public void DiscardAndDestroy() {
        // The +1 here is balanced by the -1 at the end of DiscardCardIE.
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().SetCardstoPlay(1);
        match_UiController.controller.discardVortex.gameObject.SetActive(true);
        CardBack.color = Color.white;
        transform.position = WayPoints[0];
        transform.localScale = new Vector3(0.85f, 0.85f, 1f);
        StartCoroutine(DiscardCardIE());
    }

    /// <summary>
    /// For the first second the card moves to its local origin while the child lifts and
    /// straightens. After 1.25s of waiting, shrink and tilt steps are appended and a separate
    /// one-second spin starts. The vortex particles shrink 0.75s into the spin, and the vortex is
    /// hidden when the spin completes.
    /// </summary>
    IEnumerator DiscardCardIE() {
        Sequence discardSec = DOTween.Sequence();
        discardSec.Append(transform.DOLocalMove(new Vector3(0, 0), 1f));
        discardSec.Join(transform.GetChild(0).DOLocalMove(new Vector3(0, 3), 1f));
        discardSec.Join(transform.GetChild(0).DOLocalRotate(new Vector3(0, 0), 1f));
        
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(0.75f);
        discardSec.Append(transform.GetChild(0).DOLocalRotate(new Vector3(70, 0), 0.5f));
        discardSec.Join(transform.DOScale(new Vector3(0f, 0f, 0f), 1f));
        discardSec.Join(transform.GetChild(0).DOLocalMoveY(0f, 2f));
        Tween rotate = transform.DOLocalRotate(new Vector3(0, 0, 360f), 1f, RotateMode.FastBeyond360);
        yield return new WaitForSeconds(0.75f);
        match_UiController.controller.discardVortex.ScaleParticles(0.003f, 0.2f);
        yield return rotate.WaitForCompletion();
        match_UiController.controller.discardVortex.gameObject.SetActive(false);
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().SetCardstoPlay(-1);
        DestroyHandCard();
    }

    void DestroyHandCard()
    {
        // A discarded card is destroyed rather than returned to the pool.
        Destroy(gameObject);
    }

}
