using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Moves a hand card (match_CardHand) between the decks, the two hands and the discard vortex:
/// draws, the opening deal and the mulligan, cards taken from the other player's deck or hand,
/// new gear cards, and cards burnt or discarded. Where a card ends up in a hand, the move ends
/// with the hand call of the session that owns it, so the session lays the hand out as for any
/// other card.
/// </summary>
public class DrawCardAnim : MonoBehaviour
{
	[Header("Timing")]
	/// <summary>Seconds a drawn card takes to rise from the deck to where it is shown.</summary>
	public float showTime = 0.4f;
	/// <summary>Seconds a drawn card stays shown before it goes into the hand.</summary>
	public float holdTime = 0.3f;
	/// <summary>Same times as match_Session's opening hand layout.</summary>
	public float toHandTime = 0.3f;
	public float repositionTime = 0.1f;
	/// <summary>Seconds a card given to the opponent takes to fly to the enemy hand.</summary>
	public float toEnemyHandTime = 0.6f;
	/// <summary>Mulligan returns start this many seconds apart, in the order of their index.</summary>
	public float returnStagger = 0.25f;
	public float returnTime = 0.4f;

	[Header("Sizes and places")]
	/// <summary>Scale of the card face (child 0) resting in the hand, and shown on its own.</summary>
	public float restScale = 0.55f;
	public float showScale = 0.75f;
	/// <summary>The opening hand is shown enlarged by this factor, as in match_Session.</summary>
	public float mulliganSize = 1.5f;
	/// <summary>Height of the opening hand row; match_Session rests cards at y = 1 before the mulligan.</summary>
	public float mulliganRowY = 1f;
	/// <summary>Height at which match_OpponentInfo lays out the hidden enemy hand.</summary>
	public float enemyHandY = 6.31f;
	/// <summary>New gear cards are shown this far left or right of the board centre.</summary>
	public float newCardOffsetX = 1.5f;
	public float playerShowY = 0f;
	public float enemyShowY = 2.5f;

	/// <summary>
	/// Where an opponent's card waits once it is in the opponent's hand. It is hidden there; the
	/// pooled card backs of match_OpponentInfo stand for it on screen.
	/// </summary>
	private static readonly Vector3 hiddenPosition = new Vector3(1000f, 1000f, 0f);

	private match_CardHand handCard;

	private match_CardHand HandCard
	{
		get
		{
			if (handCard == null)
			{
				handCard = GetComponent<match_CardHand>();
			}
			return handCard;
		}
	}

	void Awake()
	{
		handCard = GetComponent<match_CardHand>();
	}

	#region Draw for the local player

	/// <summary>
	/// A card the local player draws during the match. The session has put it next to the deck
	/// counter and checked that the hand has room. The card rises to the middle of the board, is
	/// shown for a moment and then joins the hand through AddCardToHandAnim, which lays the hand
	/// out again.
	/// </summary>
	public void AnimDraw()
	{
		StartCoroutine(TakeIntoLocalHandIE(transform.position, false));
	}

	/// <summary>
	/// A card of the opening hand, or a card drawn again after the mulligan. handIndex is the
	/// hand count when the draw started, which is the index the card gets. The card flies
	/// enlarged into that slot of the opening hand row and is then added to the hand, and the row
	/// is spread again for the new count. The hand is only added to once the card lands, so
	/// the caller still reads the old count right after this call. Cards of the opening deal can
	/// be touched once they land. Cards drawn after the mulligan stay untouchable until the session
	/// lays the hand out for the match.
	/// </summary>
	public void AnimDrawMulligan(int handIndex, bool afterMulligan)
	{
		StartCoroutine(DrawMulliganIE(handIndex, afterMulligan));
	}

	private IEnumerator DrawMulliganIE(int handIndex, bool afterMulligan)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;
		card.isInMulligan = false;
		ShowFace();

		transform.rotation = Quaternion.identity;
		transform.GetChild(0).localScale = Vector3.one * restScale;
		transform.DOScale(Vector3.one * mulliganSize, toHandTime);
		transform.DOMove(MulliganSlot(handIndex, handIndex + 1), toHandTime);

		yield return new WaitForSeconds(toHandTime);

		match_Session session = card.cardOwner.GetSessionInfo();
		// Before the match starts this only adds the card; the row below places it.
		session.AddCardToHandAnim(gameObject, true);

		List<match_CardHand> hand = session.GetCardsInHand();
		int count = hand.Count;
		for (int i = 0; i < count; i++)
		{
			hand[i].isInHand = false;
			hand[i].transform.DOMove(MulliganSlot(i, count), repositionTime);
		}

		yield return new WaitForSeconds(repositionTime);

		for (int i = 0; i < hand.Count; i++)
		{
			hand[i].SetBaseOrderInLayer(i * 10 + 20);
			Vector3 finalPos = hand[i].transform.position - new Vector3(0f, 0f, 0.01f) * i;
			hand[i].SetPosInHand(finalPos);
			hand[i].isInHand = !afterMulligan;
		}
	}

	/// <summary>
	/// Slot index of a row of count cards, centred on the hand container. The gap is the hand
	/// width enlarged by mulliganSize and 10%, shared out among the cards, as in match_Session's
	/// opening hand layout.
	/// </summary>
	private Vector3 MulliganSlot(int index, int count)
	{
		Transform container = match_UiController.controller.handContainer;
		float handWidth = container.GetComponent<SpriteRenderer>().sprite.bounds.size.x * 1.3f;
		float cardWidth = match_UiController.controller.handCardRef.transform.GetChild(0).GetChild(3).GetComponent<SpriteRenderer>().sprite.bounds.size.x * restScale;
		float gap = handWidth * mulliganSize * 1.1f / (cardWidth * Mathf.Max(count, 1));

		float x = container.position.x + (index - (count - 1) * 0.5f) * gap;
		return new Vector3(x, mulliganRowY, container.position.z);
	}

	/// <summary>
	/// A card given back during the mulligan. It has already left the hand, and the session has
	/// queued a fresh copy of it. After index times returnStagger seconds it flies face down into
	/// the deck. It then hands the queued copy to the deck through ReturnCardtoDeck, refreshes the
	/// deck counter and is destroyed. Every return ends before the session's wait of half a second
	/// per card runs out.
	/// </summary>
	public void ReturnDrawAndDestroy(int index)
	{
		StartCoroutine(ReturnDrawAndDestroyIE(index));
	}

	private IEnumerator ReturnDrawAndDestroyIE(int index)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;
		card.isInMulligan = false;

		yield return new WaitForSeconds(returnStagger * index);

		all_SoundController.SoundController.PlayRandomMulliganReturnSound();
		card.ShowCardBack();

		bool local = card.cardOwner == all_PlayerController.localPlayer;
		Vector3 deckPosition = local ? PlayerDeckPosition() : EnemyDeckPosition();

		transform.DOKill(false);
		transform.DOMove(deckPosition, returnTime).SetEase(Ease.InCubic);
		transform.DOScale(Vector3.one * 0.3f, returnTime);

		yield return new WaitForSeconds(returnTime);

		match_Session session = card.cardOwner.GetSessionInfo();
		session.ReturnCardtoDeck();
		if (local)
		{
			match_UiController.controller.UpdatePlayersDeckNumber(session.GetDeckCount());
			session.ScaleDeck();
		}

		transform.DOKill(false);
		card.UnregisterEventHandler();
		Destroy(gameObject);
	}

	#endregion

	#region Cards taken from the other player

	/// <summary>
	/// The local player takes this card, just drawn from the opponent's deck. It becomes the local
	/// player's card, rises from the enemy deck and is shown, and then joins the local hand, or is
	/// burnt when the hand is full. The caller updates the enemy deck counter.
	/// </summary>
	public void AnimDrawFromEnemy()
	{
		HandCard.cardOwner = all_PlayerController.localPlayer;
		StartCoroutine(TakeIntoLocalHandIE(EnemyDeckPosition(), true));
	}

	/// <summary>
	/// The opponent takes this card, just drawn from the local player's deck. It becomes the
	/// opponent's card and flies face down from the local deck to the enemy hand, which then takes
	/// it, or burns it when full. The caller rescales the local deck, and the deck counter is
	/// refreshed here.
	/// </summary>
	public void AnimDrawFromPlayer()
	{
		match_UiController.controller.UpdatePlayersDeckNumber(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount());
		HandCard.cardOwner = all_PlayerController.opponentPlayer;
		StartCoroutine(GiveToEnemyHandIE(PlayerDeckPosition()));
	}

	/// <summary>
	/// This card leaves the local player's hand for the opponent's. The local hand closes up
	/// around the gap, and the card turns face down and flies to the enemy hand.
	/// </summary>
	public void AnimGiveCardFromPlayer()
	{
		match_CardHand card = HandCard;
		card.isInHand = false;
		transform.DOKill(false);

		all_PlayerController.localPlayer.GetSessionInfo().RemovedHandCard(card);

		card.cardOwner = all_PlayerController.opponentPlayer;
		StartCoroutine(GiveToEnemyHandIE(transform.position));
	}

	/// <summary>
	/// This card leaves the opponent's hand for the local player's. It is taken out of the
	/// opponent's hand and one of the hidden enemy card backs fades away as stolen. The card then
	/// shows itself where the enemy hand is and joins the local hand, or is burnt when full.
	/// </summary>
	public void AnimGiveCardFromEnemy()
	{
		match_CardHand card = HandCard;
		all_Player opponent = all_PlayerController.opponentPlayer;
		int handPosition = card.GetCardPosition();

		opponent.GetSessionInfo().AddRemoveCard(card, false);
		match_OpponentInfo opponentInfo = opponent.GetComponent<match_OpponentInfo>();
		if (opponentInfo != null)
		{
			opponentInfo.ReduceNumberOfCardsInHand(1);
			opponentInfo.CardStolenfromEnemyHand(handPosition);
		}

		card.cardOwner = all_PlayerController.localPlayer;
		StartCoroutine(TakeIntoLocalHandIE(EnemyHandPosition(), true));
	}

	/// <summary>
	/// Shows the card face up at from, lifts it halfway to the board centre at showScale and,
	/// after holdTime, adds it to the local hand. With checkRoom, a full hand burns the card
	/// instead with the same notice as a draw into a full hand.
	/// </summary>
	private IEnumerator TakeIntoLocalHandIE(Vector3 from, bool checkRoom)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;

		transform.DOKill(false);
		transform.parent = null;
		transform.position = from;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		ShowFace();
		card.SetBaseOrderInLayer(250);

		Transform face = transform.GetChild(0);
		face.localScale = Vector3.one * restScale * 0.5f;

		Vector3 showPosition = Vector3.Lerp(from, new Vector3(0f, 0f, from.z), 0.5f);
		transform.DOMove(showPosition, showTime).SetEase(Ease.OutCubic);
		face.DOScale(Vector3.one * showScale, showTime);

		yield return new WaitForSeconds(showTime + holdTime);

		match_Session session = all_PlayerController.localPlayer.GetSessionInfo();
		if (!checkRoom || session.GetHandCount() < session.maxCardsInHand)
		{
			session.AddCardToHandAnim(gameObject, true);
		}
		else
		{
			match_UiController.controller.SetNotifyText(69);
			StartCoroutine(DiscardIE(transform.position));
		}
	}

	/// <summary>
	/// Flies the card face down from from to the enemy hand. A card that fits is hidden and handed
	/// to the opponent's session through ReturnCardToEnemy, which adds it and deals one more hidden
	/// card back to the enemy hand. When the enemy hand is full, ReturnCardToEnemy burns it instead.
	/// </summary>
	private IEnumerator GiveToEnemyHandIE(Vector3 from)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;

		transform.DOKill(false);
		transform.parent = null;
		transform.position = from;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		card.ShowCardBack();
		card.SetBaseOrderInLayer(250);

		transform.DOMove(EnemyHandPosition(), toEnemyHandTime).SetEase(Ease.InOutQuint);
		transform.GetChild(0).DOScale(Vector3.one * restScale, toEnemyHandTime);

		yield return new WaitForSeconds(toEnemyHandTime);

		HandToEnemy();
	}

	/// <summary>
	/// Gives the card to the opponent's session, hiding it first when the enemy hand has room.
	/// </summary>
	private void HandToEnemy()
	{
		all_Player opponent = all_PlayerController.opponentPlayer;
		match_Session enemySession = opponent.GetSessionInfo();
		match_OpponentInfo opponentInfo = opponent.GetComponent<match_OpponentInfo>();

		if (opponentInfo != null && opponentInfo.GetNumberOfCardsInHand() < enemySession.maxCardsInHand)
		{
			transform.DOKill(false);
			transform.position = hiddenPosition;
		}
		enemySession.ReturnCardToEnemy(gameObject);
	}

	#endregion

	#region New gear cards

	/// <summary>
	/// A new gear card for the local player, already in the hand list. It grows in, face up, left
	/// of the board centre, or right of it with rightSide, so two new cards are shown side by side.
	/// The caller then lays the hand out, which takes the card into its slot. Only tweens run
	/// here, so the caller may switch the card off and on meanwhile.
	/// </summary>
	public void PlayerGetNewCard(bool rightSide)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;
		card.name = "HandCard";

		transform.DOKill(false);
		transform.parent = null;
		transform.position = ShowPosition(rightSide, playerShowY);
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		ShowFace();
		// The right card is drawn over the left one.
		card.SetBaseOrderInLayer(rightSide ? 260 : 250);

		Transform face = transform.GetChild(0);
		face.localScale = Vector3.zero;
		face.DOScale(Vector3.one * showScale, showTime).SetEase(Ease.OutBack);

		all_SoundController.SoundController.PlayRandomCardDrawSound();
	}

	/// <summary>
	/// A new gear card for the opponent, not yet in a hand. It grows in face down above the board
	/// centre, right of it with rightSide and left of it otherwise, and flies to the enemy hand,
	/// which takes it (or burns it when full) only once it arrives.
	/// </summary>
	public void EnemyGetNewCard(bool rightSide)
	{
		StartCoroutine(EnemyGetNewCardIE(rightSide));
	}

	private IEnumerator EnemyGetNewCardIE(bool rightSide)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;

		transform.DOKill(false);
		transform.parent = null;
		transform.position = ShowPosition(rightSide, enemyShowY);
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		card.ShowCardBack();
		card.SetBaseOrderInLayer(rightSide ? 260 : 250);

		Transform face = transform.GetChild(0);
		face.localScale = Vector3.zero;
		face.DOScale(Vector3.one * restScale, showTime).SetEase(Ease.OutBack);

		all_SoundController.SoundController.PlayRandomCardDrawSound();

		yield return new WaitForSeconds(showTime + holdTime);

		transform.DOMove(EnemyHandPosition(), toEnemyHandTime).SetEase(Ease.InOutQuint);

		yield return new WaitForSeconds(toEnemyHandTime);

		HandToEnemy();
	}

	private Vector3 ShowPosition(bool rightSide, float y)
	{
		return new Vector3(rightSide ? newCardOffsetX : -newCardOffsetX, y, transform.position.z);
	}

	#endregion

	#region Burn and discard

	/// <summary>
	/// A drawn card that does not fit in the full hand. It is shown from its owner's deck, the
	/// local one or, with enemy, the opponent's, and is then swallowed by the discard vortex and
	/// destroyed, about 2.25 s in all.
	/// </summary>
	public void DiscardDrawnCard(bool enemy)
	{
		Vector3 deckPosition = enemy ? EnemyDeckPosition() : PlayerDeckPosition();
		StartCoroutine(DiscardIE(deckPosition));
	}

	/// <summary>
	/// A card already taken out of the hand list is thrown into the discard vortex and destroyed.
	/// A local card starts where it lies in the hand; an opponent's card (enemy) is shown from the
	/// enemy hand, where it was hidden.
	/// </summary>
	public void DiscardCardFromHand(bool enemy)
	{
		Vector3 start = enemy ? EnemyHandPosition() : transform.position;
		StartCoroutine(DiscardIE(start));
	}

	/// <summary>
	/// Shows the card face up at start, floats it above the discard vortex, then spins and shrinks
	/// it into the vortex, closes the vortex and destroys the card. The timing is that of
	/// DrawEnemyCard's discard.
	/// </summary>
	private IEnumerator DiscardIE(Vector3 start)
	{
		match_CardHand card = HandCard;
		card.isInHand = false;

		transform.DOKill(false);
		transform.parent = null;
		transform.position = start;
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3(0.85f, 0.85f, 1f);
		ShowFace();
		card.SetBaseOrderInLayer(250);

		ControlParticleAlpha vortex = match_UiController.controller.discardVortex;
		Vector3 vortexPosition = Vector3.zero;
		if (vortex != null)
		{
			vortex.gameObject.SetActive(true);
			vortexPosition = vortex.transform.position;
		}
		all_SoundController.SoundController.PlaySfx(SFX.DiscardVortex);

		Transform face = transform.GetChild(0);
		Sequence discardSeq = DOTween.Sequence();
		discardSeq.Append(transform.DOMove(new Vector3(vortexPosition.x, vortexPosition.y, start.z), 1f));
		discardSeq.Join(face.DOLocalMove(new Vector3(0f, 3f), 1f));
		discardSeq.Join(face.DOLocalRotate(Vector3.zero, 1f));

		// The card is shown over the vortex for a moment before it sinks.
		yield return new WaitForSeconds(1.25f);

		face.DOLocalRotate(new Vector3(70f, 0f), 0.5f);
		face.DOLocalMoveY(0f, 1f);
		transform.DOScale(Vector3.zero, 1f);
		Tween spin = transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 1f, RotateMode.FastBeyond360);

		yield return new WaitForSeconds(0.75f);

		if (vortex != null)
		{
			vortex.ScaleParticles(0.003f, 0.2f);
		}

		yield return spin.WaitForCompletion();

		if (vortex != null)
		{
			vortex.gameObject.SetActive(false);
		}
		transform.DOKill(false);
		face.DOKill(false);
		// The card leaves play, so it stops listening to touch and scene events before it goes.
		card.UnregisterEventHandler();
		Destroy(gameObject);
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Turns the card face up and fades its layers in, for cards that come out of a hidden deck or
	/// were faded out before.
	/// </summary>
	private void ShowFace()
	{
		HandCard.HideCardBack();
		LayerOrderer layers = GetComponent<LayerOrderer>();
		if (layers != null)
		{
			layers.FadeInAllLayers(0.2f);
		}
	}

	/// <summary>
	/// The local deck, as match_Session's draw uses it: just right of the PlayerDeckText counter.
	/// Without that counter in the scene, the deck bar is used.
	/// </summary>
	private Vector3 PlayerDeckPosition()
	{
		GameObject deckText = GameObject.Find("PlayerDeckText");
		if (deckText != null)
		{
			return deckText.transform.position + Vector3.right * 2;
		}
		return match_UiController.controller.playerDeckobj.transform.position;
	}

	private Vector3 EnemyDeckPosition()
	{
		return match_UiController.controller.enemyDeckobj.transform.position;
	}

	private Vector3 EnemyHandPosition()
	{
		return new Vector3(0f, enemyHandY, 0.01f);
	}

	#endregion
}
