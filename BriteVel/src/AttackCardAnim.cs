/*
 * Animates cards attacking on the battlefield by running DOTween tweens inside Unity coroutines.
 * It covers a card-versus-card clash, a Juggernaut charge through a Supporter card into the
 * opposing avatar, and a card striking a player. The public entry points AttackCard,
 * AttackCardPlayer and AnimAttackCardPlayer start coroutines, and the first two also raise
 * CardDoesDamage skill events. The coroutines move the card, show effects, shockwaves, sounds and
 * camera shakes, then hand results to match_GameLogic (Attack, AttackVisual, health decrease,
 * ActionDone). Every run overwrites the shared pose, offset and tween fields, and most runs raise
 * the card's layer order for the move and reset it at the end.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AttackCardAnim : MonoBehaviour
{
	/// <summary>
	/// Base unit for every nudge below; the coroutines flip its sign or scale it (for example 0.3,
	/// 0.85 or 0.13 of it) depending on where the other card sits.
	/// </summary>
	private float offset = 1f;

	/// <summary>
	/// Halfway point between this card's and the other card's local positions, recomputed at the
	/// start of each clash; shockwaves and the lunge target are placed around it.
	/// </summary>
	private Vector3 midposition = Vector3.zero;

	/// <summary>
	/// World positions of the children of the "UnstoppablePositions" object, filled once in Start
	/// by AddWaypoints.
	/// </summary>
	private Vector3[] AttackWayPoints;

	/// <summary>
	/// Cached in Start; UnstoppableCardIE also reaches the target card's instance through this
	/// field, so the target's Start must already have run.
	/// </summary>
	private LayerOrderer layerOrderer;

	private Tween chargeTween;

	/// <summary>
	/// Holds the most recent tween so the coroutine can wait on it; each assignment replaces the
	/// reference, and runs on the same card share it.
	/// </summary>
	private Tween attackTween;

	private Tween rotateTween;

	private Tween shakeTween;

	private float halfRotationTime;

	/// <summary>
	/// Resting local position captured at the start of each animation and used as the target of the
	/// final return move.
	/// </summary>
	private Vector3 origposition;

	/// <summary>
	/// Resting local rotation; besides being captured, it is passed as the rotation for every
	/// effect shown.
	/// </summary>
	private Quaternion origrotation;

	/// <summary>
	/// Signed offset for y: +offset, or -offset when the other card sits at y &gt; 0.
	/// </summary>
	private float tempYoffset;

	/// <summary>
	/// Signed offset for x: +offset, -offset when the other card has a greater x, and 0 when both
	/// share the same x.
	/// </summary>
	private float tempXoffset;

	private float rotationMod;

	// Use this for initialization
	private void Start()
	{
		// Start runs before any coroutine uses layerOrderer or AttackWayPoints.
		layerOrderer = GetComponent<LayerOrderer>();
		AddWaypoints();
		// Initial rest pose; each coroutine re-captures it when it begins, so a card moved since
		// Start still returns to its current slot.
		origposition = gameObject.transform.localPosition;
		origrotation = gameObject.transform.localRotation;
	}

	private void AddWaypoints()
	{
		// A GameObject with this exact name must exist in the scene, since GameObject.Find returns
		// null otherwise and target.transform would then throw.
		var target = GameObject.Find("UnstoppablePositions");

		var positionList = new List<GameObject>();
		// Enumerating a Transform yields its direct children in sibling order, so the waypoint
		// order follows the hierarchy.
		foreach (Transform child in target.transform)
			positionList.Add(child.gameObject);

		var vec3List = new List<Vector3>();

		// Positions are taken in world space (transform.position), not local space.
		for (var i = 0; i < positionList.Count; i++)
			vec3List.Add(positionList[i].transform.position);

		AttackWayPoints = vec3List.ToArray();
	}

	public void UnstoppableCard(AttackCardAnim enemyCard = null)
	{
	}

	//ANIM FOR UNSTOPPABLE
	public void AnimUnstoppable(UserAction action, Transform enemyCardPos = null, AttackCardAnim enemyCard = null)
	{
		// Starts the defender's reaction on enemyCard and then this card's charge, so both
		// coroutines run in parallel; enemyCard is dereferenced directly here, so callers must
		// pass it.
		enemyCard.DefendCardAnim(gameObject.transform);
		StartCoroutine(UnstoppableCardIE(action, enemyCardPos));
	}

	/// <summary>
	/// The Juggernaut sequence: rise to z = -2, dash beside the hit card, show an effect and a
	/// shockwave, dash at the opposing avatar, apply AttackVisual, return, then finish the action
	/// with ActionDone.
	/// </summary>
	private IEnumerator UnstoppableCardIE(UserAction action, Transform Enemycard)
	{
		//Sets the card above all else (Z-index, but only for this)
		GetComponent<LayerOrderer>().AddToLayerOrder(10);

		origposition = gameObject.transform.localPosition;
		origrotation = gameObject.transform.localRotation;

		tempYoffset = offset;
		tempXoffset = offset;

		// With the hit card at y = 2 the y offset becomes -1, so the dash below stops at 2 + (-1 *
		// 1.3) = 0.7, short of the card.
		if (Enemycard.localPosition.y > 0)
			tempYoffset = -offset;

		// Example: with the hit card at x = 1 and this card at x = 0, the x offset is -1, and the
		// stop lands at 1 - 0.3 = 0.7.
		if (Enemycard.localPosition.x == origposition.x)
			tempXoffset = 0;
		else if (Enemycard.localPosition.x > origposition.x)
			tempXoffset = -offset;

		Vector3 targetPos;
		// A card owned by the local player flies at the enemy avatar; any other card flies at the
		// local player's avatar.
		if (action.origin.cardObj.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer)
			targetPos = match_UiController.controller.enemyAvatar.position;
		else
			targetPos = match_UiController.controller.playerAvatar.position;

		var Duration = 1f;

		//Wait, then move card up
		yield return new WaitForSeconds(0.15f);
		// Each dash here uses world-space DOMove, while the target coordinates come from the hit
		// card's localPosition.
		chargeTween = transform.DOMoveZ(-2f, 0.75f)
			.SetEase(Ease.OutCubic);
		yield return chargeTween.WaitForCompletion();

		// Takes Duration/2 = 0.5 s; the InBack ease pulls back slightly before rushing in.
		chargeTween = transform.DOMove(new Vector3(Enemycard.localPosition.x + (tempXoffset*0.3f),
				(Enemycard.localPosition.y) + (tempYoffset*1.3f), -2f), Duration/2)
			.SetEase(Ease.InBack);
		yield return chargeTween.WaitForCompletion();

		match_EffectsController.controller.ShowEffect(Effects.UnstoppableHit,
			new Vector3(Enemycard.localPosition.x, Enemycard.localPosition.y, -2f), origrotation);

		yield return chargeTween.WaitForCompletion();

		// A DMG value above 5 selects the Big shockwave, and anything else selects Middle; the
		// same threshold is used at the avatar hit.
		all_SoundController.SoundController.PlaySfx(SFX.Juggernaut);
		//Throw a shockwave on hit
		if (action.origin.cardObj.card.GetCurrentValue(NorriFen.Card.FilterTypes.DMG) > 5)
			ShockwaveController.manager.CreateShockwave(WaveSize.Big,
				new Vector3(Enemycard.localPosition.x, Enemycard.localPosition.y, -2f), 0.5f, 1f, 0.1f, 3);
		else
			ShockwaveController.manager.CreateShockwave(WaveSize.Middle,
				new Vector3(Enemycard.localPosition.x, Enemycard.localPosition.y, -2f), 0.5f, 1f, 0.1f, 3);

		yield return new WaitForSeconds(0.25f);

		// Both axes are nudged by tempYoffset, which is -1 when the hit card is at y > 0, giving
		// avatar x - 0.8 and y - 1. The two-argument Vector3 sets z to 0, and the move takes
		// Duration/3, about 0.33 s.
		chargeTween = transform.DOMove(new Vector3(targetPos.x + (tempYoffset*0.8f),
			(targetPos.y + (tempYoffset*1f))), Duration / 3)
			.SetEase(Ease.InExpo);
		yield return chargeTween.WaitForCompletion();

		match_EffectsController.controller.ShowEffect(Effects.UnstoppableHit,
			new Vector3(targetPos.x, targetPos.y), origrotation);
		all_SoundController.SoundController.PlaySfx(SFX.AttackPlayer2);
		// Damage visuals are applied at the avatar impact, after the effect and sound and before
		// the card flies back.
		match_GameLogic.GameLogic.AttackVisual(ref action);
		if (action.origin.cardObj.card.GetCurrentValue(NorriFen.Card.FilterTypes.DMG) > 5)
			ShockwaveController.manager.CreateShockwave(WaveSize.Big,
				new Vector3(targetPos.x, targetPos.y), 0.5f, 1f, 0.1f, 3);
		else
			ShockwaveController.manager.CreateShockwave(WaveSize.Middle,
				new Vector3(targetPos.x, targetPos.y), 0.5f, 1f, 0.1f, 3);

		yield return new WaitForSeconds(0.25f);

		//Move card back
		chargeTween = transform.DOMove(origposition, 0.5f)
			.SetEase(Ease.InQuart);
		yield return chargeTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		if (all_GameSettings.GameSettings.debug)
			Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);

		if (all_GameSettings.GameSettings.debug)
			Debug.Log("1 from " + gameObject.name);
		// The layer order is set back to 0 on both cards through their cached LayerOrderer, before
		// ActionDone lets the game move on.
		layerOrderer.AddToLayerOrder(0);
		if (action.target.cardObj != null)
		{
			if (all_GameSettings.GameSettings.debug)
				Debug.Log("3 from " + gameObject.name);
			action.target.cardObj.GetComponent<AttackCardAnim>().layerOrderer.AddToLayerOrder(0);
		}

		// ActionDone comes only after the card has returned, so the next action never starts while
		// this card is still away from its slot.
		match_GameLogic.GameLogic.ActionDone(action, "AttackCardAnim:268");
		// A card that can no longer be used this turn has its lights turned off.
		if (!GetComponent<match_CardBattlefield>().card.IsReadyToUse())
			GetComponent<match_CardBattlefield>().TurnLightsOff();

		// Both cards' layer orders are reset as the last step.
		action.target.cardObj.GetComponent<LayerOrderer>().ResetLayerOrder();
		GetComponent<LayerOrderer>().ResetLayerOrder();
	}

	private IEnumerator OLDOLDUnstoppableCardIE(Transform Enemycard)
	{
		// Always aims at the enemy avatar, whoever owns the card.
		var targetPos = match_UiController.controller.enemyAvatar.position;
		var Duration = 1f;

		//Wait, then move card up
		yield return new WaitForSeconds(0.15f);
		chargeTween = transform.DOMoveZ(-2f, 0.75f)
			.SetEase(Ease.OutCubic);
		yield return chargeTween.WaitForCompletion();

		// Needs at least one entry in AttackWayPoints.
		chargeTween = transform.DOMove(AttackWayPoints[0], 0.5f);
		yield return chargeTween.WaitForCompletion();

		// With SetSpeedBased, DOTween reads the duration argument as a speed, so Duration*7 means
		// 7 units per second rather than 7 seconds.
		chargeTween = transform.DOMove(
				new Vector3(Enemycard.localPosition.x, Enemycard.localPosition.y, -2f), Duration*7)
			.SetSpeedBased()
			.SetEase(Ease.InBack);
		yield return chargeTween.WaitForCompletion();

		match_EffectsController.controller.ShowEffect(Effects.UnstoppableHit,
			new Vector3(Enemycard.localPosition.x, Enemycard.localPosition.y, -2f), origrotation);

		// The impact effect at the avatar is shown before the card starts moving there.
		match_EffectsController.controller.ShowEffect(Effects.UnstoppableHit,
			new Vector3(targetPos.x - 2.25f, targetPos.y - 0.75f, -2f), origrotation);
		chargeTween = transform.DOMove(new Vector3(targetPos.x - 2.25f, targetPos.y - 0.75f, -2f), Duration*7)
			.SetSpeedBased()
			.SetEase(Ease.OutExpo);
		yield return chargeTween.WaitForCompletion();

		//Move card back
		chargeTween = transform.DOMove(origposition, 0.5f)
			.SetEase(Ease.InQuart);
		yield return chargeTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		if (all_GameSettings.GameSettings.debug)
			Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);
	}

	private IEnumerator OLDUnstoppableCardIE(Transform Enemycard)
	{
		// Used as the duration of the path move only.
		var Duration = 2f;

		yield return new WaitForSeconds(0.15f);

		// The first move stops 3 units below the target card in local space.
		chargeTween = transform.DOLocalMove(new Vector3(Enemycard.localPosition.x,
				Enemycard.localPosition.y - 3f, -2f), 0.5f)
			.SetEase(Ease.InQuart);
		yield return chargeTween.WaitForCompletion();

		chargeTween = transform.DOMoveY(-1f, 0.75f)
			.SetEase(Ease.InBack);
		yield return chargeTween.WaitForCompletion();

		chargeTween = transform.DOLocalMoveY(10f, 1f)
			.SetEase(Ease.InBack);
		yield return chargeTween.WaitForCompletion();

		// Follows every AttackWayPoints entry on a Catmull-Rom curve in 3D over 2 s, with path
		// resolution 10 and a white gizmo color.
		chargeTween = transform.DOPath(AttackWayPoints, Duration, PathType.CatmullRom, PathMode.Full3D, 10, Color.white)
			.SetEase(Ease.InOutQuint);
		yield return chargeTween.WaitForCompletion();

		if (all_GameSettings.GameSettings.debug)
			Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);
	}

	public void AttackCard(AttackCardAnim enemyCard = null)
	{
		// enemyCard is dereferenced, so this overload requires a target.
		AnimAttackCard(enemyCard.gameObject.transform, enemyCard);
	}

	private void AnimAttackCard(Transform enemyCardPos = null, AttackCardAnim enemyCard = null)
	{
		// The target's own call receives no enemyCard, so it only starts its counter-move toward
		// this card and does not recurse again.
		if (enemyCard != null)
			enemyCard.AnimAttackCard(gameObject.transform);

		StartCoroutine(AttackCardIE(enemyCardPos));
	}

	/// <summary>
	/// Visual-only clash with no game logic. Example: this card at (0,-2) and the other at (0,2)
	/// give midposition (0,0). The wind-back goes to (0,-3.2), and the lunge stops at (0,-0.85)
	/// because the x offset is 0 and the y offset is -1.
	/// </summary>
	private IEnumerator AttackCardIE(Transform Enemycard)
	{
		var enemyorigposition = Enemycard.localPosition;

		origposition = gameObject.transform.localPosition;
		origrotation = gameObject.transform.localRotation;
		midposition = (origposition + enemyorigposition)/2;

		tempYoffset = offset;
		tempXoffset = offset;
		rotationMod = -1f;

		Effects effect;
		// Of the two cards in a clash, only the one whose opponent is at y > 0 picks AttackHit;
		// the other picks Effects.Invalid.
		if (enemyorigposition.y > 0)
		{
			tempYoffset = -offset;
			rotationMod = 1;
			effect = Effects.AttackHit;
		}
		else
			effect = Effects.Invalid;

		if (enemyorigposition.x == origposition.x)
			tempXoffset = 0;
		else if (enemyorigposition.x > origposition.x)
			tempXoffset = -offset;

		yield return new WaitForSeconds(0.15f);

		attackTween = transform.DOLocalMoveZ(-2f, 0.25f).SetEase(Ease.InBack);
		yield return attackTween.WaitForCompletion();
		// The wind-back moves 30% of the separation away from the other card over 0.4 s.
		attackTween = transform.DOLocalMove(new Vector3(
				origposition.x + ((origposition.x - enemyorigposition.x)*0.3f),
				origposition.y + ((origposition.y - enemyorigposition.y)*0.3f),
				-2f),
			0.4f).SetEase(Ease.InBack);
		yield return attackTween.WaitForCompletion();

		attackTween = transform.DOLocalMove(new Vector3(
				midposition.x + (tempXoffset*0.3f),
				midposition.y + (tempYoffset*0.85f),
				-2f),
			0.12f).SetEase(Ease.InQuart);
		yield return attackTween.WaitForCompletion();

		yield return new WaitForSeconds(0.2f);

		match_EffectsController.controller.ShowEffect(effect, new Vector3(
			(enemyorigposition.x + origposition.x)/2,
			(enemyorigposition.y + origposition.y)/2, -2f), origrotation);
		// The return starts without waiting; the 0.1 s pause and then the wait on completion make
		// the return finish about 0.25 s later.
		attackTween = transform.DOLocalMove(origposition, 0.25f).SetEase(Ease.InCirc);

		yield return new WaitForSeconds(0.1f);

		yield return attackTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		if (all_GameSettings.GameSettings.debug)
			Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);

		//Reset local orders
		GetComponent<LayerOrderer>().ResetLayerOrder();
	}

	public void AttackCard(UserAction action, ActionParticipant targetCard)
	{
		// StartCoroutine runs the coroutine up to its first yield right away, so GameLogic.Attack
		// and, without Camouflage, both cards' animations start before the skill checks below.
		StartCoroutine(AttackCardIE(action, targetCard));
		// A CardDoesDamage event is raised for each side whose currentAttack is above 0, so a
		// counter-attacking target can trigger one too.
		if (action.origin.cardObj.GetComponent<match_CardBattlefield>().card.currentAttack > 0)
			all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardDoesDamage,
				action.origin.cardObj.GetComponent<match_CardBattlefield>(), -999,
				action.origin.cardObj.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo());

		if (action.target.cardObj.GetComponent<match_CardBattlefield>().card.currentAttack > 0)
			all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardDoesDamage,
				action.target.cardObj.GetComponent<match_CardBattlefield>(), -999,
				action.target.cardObj.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo());
	}

	private IEnumerator AttackCardIE(UserAction action, ActionParticipant targetCard)
	{
		// The attack is resolved before any animation; juggDamage is read afterwards to choose the
		// sequence.
		match_GameLogic.GameLogic.Attack(ref action);

		var enemyCard = targetCard.cardObj.GetComponent<AttackCardAnim>();

		if (all_GameSettings.GameSettings.debug)
		{
			Debug.Log("UserAction null?: " + action);
			Debug.Log("AttackCardAnim: " + enemyCard);
		}

		var origin = action.origin.cardObj.GetComponent<match_CardBattlefield>();
		var target = action.target.cardObj.GetComponent<match_CardBattlefield>();

		var directDamage = match_GameLogic.GameLogic.juggDamage;
		if (all_GameSettings.GameSettings.debug)
			Debug.Log("DIRECT DAMAGE:" + directDamage);

		// A Camouflage card first switches its camo attack visuals on and waits 1 s.
		if (origin.card.HasCardSkill(NorriFen.Card.CardSkillType.Camouflage))
		{
			GetComponent<match_CardBattlefield>().CamoAttackAnimOnOff(true);
			yield return new WaitForSeconds(1f);
		}

		//if directDamage greater than 0 then it's a Juggernaut attack
		if (directDamage > 0 && origin.card.HasCardSkill(NorriFen.Card.CardSkillType.Juggernaut) &&
		    target.card.cardType == NorriFen.Card.CardType.Supporter)
			AnimUnstoppable(action, enemyCard.gameObject.transform, enemyCard);

		//This is for other cards (no Juggernaut)
		else
			AnimAttackCard(action, targetCard, enemyCard.gameObject.transform, enemyCard);
	}

	/// <summary>
	/// Starts the target's run (aimed at this card) and this card's run (aimed at the target) in
	/// the same frame, and does nothing when enemyCard is null.
	/// </summary>
	private void AnimAttackCard(UserAction action, ActionParticipant targetCard, Transform enemyCardPos = null,
		AttackCardAnim enemyCard = null)
	{
		if (enemyCard != null)
		{
			StartCoroutine(enemyCard.AttackCardIE(transform, action, targetCard));
			StartCoroutine(AttackCardIE(enemyCardPos, action, targetCard));
		}
	}

	//Placeholder animations
	public IEnumerator AttackCardIE(Transform Enemycard, UserAction action, ActionParticipant targetCard)
	{
		// The attacker and the defender both run this. Comparing gameObject with
		// action.origin.cardObj limits sound, shockwave, shake, camo off, AttackVisual and
		// ActionDone to the attacker, while both cards move and both reset their layer order.
		var enemyorigposition = Enemycard.localPosition;

		origposition = gameObject.transform.localPosition;
		origrotation = gameObject.transform.localRotation;
		midposition = (origposition + enemyorigposition)/2;

		tempYoffset = offset;
		tempXoffset = offset;

		// This is an extra y nudge of 0.13. It becomes negative when the opponent is at y ≤ 0 and
		// zero when both cards share the same x.
		var tempMoveOffset = offset*0.13f;
		rotationMod = -1f;

		Effects effect;
		// The two cards of a clash get different layer additions, 10 for the one whose opponent is
		// at y > 0 and 30 for the other.
		if (enemyorigposition.y > 0)
		{
			tempYoffset = -offset;
			rotationMod = 1;
			effect = Effects.AttackHit;
			//Sets the card above all others
			GetComponent<LayerOrderer>().AddToLayerOrder(10);
		}
		else
		{
			effect = Effects.Invalid;
			//Sets the card above all others
			GetComponent<LayerOrderer>().AddToLayerOrder(30);
			tempMoveOffset = -(offset*0.13f);
		}

		// Example with different x: an attacker at (1,-2) against (0,2) lunges to (0.8,-0.72), and
		// the defender's run lunges to (0.2,0.72). The two cards stop 1.44 apart.
		if (enemyorigposition.x == origposition.x)
		{
			tempXoffset = 0;
			tempMoveOffset = 0;
		}
		else if (enemyorigposition.x > origposition.x)
			tempXoffset = -offset;

		yield return new WaitForSeconds(0.05f);
		// The wind-back moves 13% of the separation away from the opponent within 0.1 s.
		attackTween = transform.DOLocalMove(new Vector3(
				origposition.x + ((origposition.x - enemyorigposition.x)*0.13f),
				origposition.y + ((origposition.y - enemyorigposition.y)*0.13f),
				-2f),
			0.1f).SetEase(Ease.OutCubic);

		//IF the animation is going to be showed, play the sound for the origin card
		if (gameObject == action.origin.cardObj.gameObject)
		{
			//Attack sound Composition, the higher the attack compare to the lower attack change the sound
			if (action.origin.cardObj.card.GetCurrentValue(NorriFen.Card.FilterTypes.DMG) > 5 ||
			    targetCard.cardObj.card.GetCurrentValue(NorriFen.Card.FilterTypes.DMG) > 5)
				all_SoundController.SoundController.PlaySfx(SFX.AttackCard2);
			else
				all_SoundController.SoundController.PlaySfx(SFX.AttackCard1);
		}

		yield return attackTween.WaitForCompletion();

		// The 0.06 s lunge is started before the shockwave and shake, so they begin as the card
		// snaps forward.
		attackTween = transform.DOLocalMove(new Vector3(
				midposition.x + (tempXoffset*0.3f),
				midposition.y + (tempYoffset*0.85f) + tempMoveOffset,
				-2f),
			0.06f).SetEase(Ease.InCubic);

		//if the animation is going to be showed, throw a shockwave and shake the camera for the origin card
		if (gameObject == action.origin.cardObj.gameObject)
		{
			if (action.origin.cardObj.card.GetCurrentValue(NorriFen.Card.FilterTypes.DMG) > 5)
				ShockwaveController.manager.CreateShockwave(WaveSize.Big,
					new Vector3(midposition.x, midposition.y, -2f), 0.5f, 1, 0.1f, 3);
			else
				ShockwaveController.manager.CreateShockwave(WaveSize.Middle,
					new Vector3(midposition.x, midposition.y, -2f), 0.5f, 1, 0.1f, 3);

			match_UiController.controller.ShakeCamera(ShakeLength.Middle, ShakeStrength.Soft);
		}

		yield return attackTween.WaitForCompletion();

		// Each card shows its own chosen effect at the midpoint between the two cards.
		match_EffectsController.controller.ShowEffect(effect, new Vector3(
			(enemyorigposition.x + origposition.x)/2,
			(enemyorigposition.y + origposition.y)/2, -2f), origrotation);
		yield return new WaitForSeconds(0.05f);

		// Camo is switched off as the card starts its 0.18 s return.
		attackTween = transform.DOLocalMove(origposition, 0.18f).SetEase(Ease.InOutSine);
		//if the animation is going to be showed, turn camouflage off for origin card
		if (gameObject == action.origin.cardObj.gameObject)
			if (action.origin.cardObj.card.HasCardSkill(NorriFen.Card.CardSkillType.Camouflage))
				GetComponent<match_CardBattlefield>().CamoAttackAnimOnOff(false);

		yield return attackTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		if (all_GameSettings.GameSettings.debug)
			Debug.Log("attackTweenEnd");
		// AttackVisual and ActionDone follow this pause, so the cards are back in place first.
		yield return new WaitForSeconds(0.15f);

		//We need to do it this way. If we do it a different way you get double hits in asynch parts of the game (e.g. local vs local)
		//We could have a unique animation Identifier but That would probably cause more trouble than needed
		if (gameObject == action.origin.cardObj.gameObject)
			match_GameLogic.GameLogic.AttackVisual(ref action);

		if (all_GameSettings.GameSettings.debug)
			Debug.Log("1 from " + gameObject.name);

		// ActionDone runs once per clash, from the attacker's run only, after AttackVisual.
		if (gameObject == action.origin.cardObj.gameObject)
		{
			if (all_GameSettings.GameSettings.debug)
				Debug.Log("2from " + gameObject.name);
			if (action.target.cardObj != null)
				if (all_GameSettings.GameSettings.debug)
					Debug.Log("3 from " + gameObject.name);
			//Trigger the next in game action, update game here
			match_GameLogic.GameLogic.ActionDone(action, "AttackCardAnim:268");
			//turn the tokens off certain cards if not ready to attack
			if (!GetComponent<match_CardBattlefield>().card.IsReadyToUse())
				GetComponent<match_CardBattlefield>().TurnLightsOff();
		}

		GetComponent<LayerOrderer>().ResetLayerOrder();
	}

	//Placeholder animations
	private void DefendCardAnim(Transform attackerCardPos)
	{
		// Called from AnimUnstoppable on the card being charged.
		StartCoroutine(DefendCardIE(attackerCardPos));
	}

	/// <summary>
	/// Defender reaction: rise, pause, drift 0.3 away, shake three times, then settle back. The
	/// tempYoffset and tempXoffset here are locals, so the attacker's run does not change them.
	/// </summary>
	private IEnumerator DefendCardIE(Transform attackerCardPos)
	{
		//Sets the card above all others
		GetComponent<LayerOrderer>().AddToLayerOrder(10);

		origposition = gameObject.transform.localPosition;

		var tempYoffset = offset;
		var tempXoffset = offset;

		// Example: a defender at x = 0 facing an attacker at x = 1 gives -1, so it drifts to x =
		// -0.3. At equal x it only drifts in y.
		if (gameObject.transform.localPosition.x - attackerCardPos.localPosition.x < 0)
			tempXoffset = -offset;
		else if (gameObject.transform.localPosition.x - attackerCardPos.localPosition.x == 0)
			tempXoffset = 0;

		yield return new WaitForSeconds(0.15f);

		attackTween = transform.DOLocalMoveZ(-2f, 0.75f).SetEase(Ease.OutCubic);
		yield return attackTween.WaitForCompletion();

		yield return new WaitForSeconds(0.5f);

		// Not awaited: the shake sequence starts after 0.4 s, overlapping the last 0.1 s of this
		// 0.5 s move.
		attackTween = transform.DOLocalMove(new Vector3(
				origposition.x + (tempXoffset*0.3f),
				origposition.y + (tempYoffset*0.3f),
				-2f),
			0.5f).SetEase(Ease.OutExpo);

		yield return new WaitForSeconds(0.4f);

		//animation of card shaking around in place
		attackTween = transform.DOShakePosition(0.1f, 0.1f, 1, 45);
		yield return attackTween.WaitForCompletion();

		attackTween = transform.DOShakePosition(0.1f, 0.1f, 1, 45);
		yield return attackTween.WaitForCompletion();

		attackTween = transform.DOShakePosition(0.1f, 0.1f, 1, 45);

		yield return new WaitForSeconds(0.5f);

		// Returns to the position captured at the start, z included, with an OutBack overshoot.
		attackTween = transform.DOLocalMove(origposition, 0.75f).SetEase(Ease.OutBack);

		yield return attackTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);
	}

	//Placeholder animations
	private void DefendUnstopCardAnim()
	{
		StartCoroutine(DefendUnstopCardIE());
	}

	/// <summary>
	/// Rises to z = -2, holds for 1 s, then goes back to z = 0 rather than to the captured z; about
	/// 3.3 s in all.
	/// </summary>
	private IEnumerator DefendUnstopCardIE()
	{
		yield return new WaitForSeconds(0.15f);

		yield return new WaitForSeconds(0.5f);
		attackTween = transform.DOLocalMoveZ(-2f, 0.75f).SetEase(Ease.OutCubic);
		yield return attackTween.WaitForCompletion();

		yield return new WaitForSeconds(1f);

		attackTween = transform.DOLocalMoveZ(0f, 0.75f).SetEase(Ease.OutBack);

		yield return attackTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);
	}

	//Attacking animations for attacking players
	public void AttackCardPlayer(bool enemy, int damage, UserAction action)
	{
		Transform enemyPlayer = null;
		// enemy = true aims the card at the enemy target transform, and false aims it at the local
		// player's target transform.
		enemyPlayer = enemy ? match_UiController.controller.enemyTarget : match_UiController.controller.playerTarget;
		StartCoroutine(AttackCardPlayerIE(enemy, enemyPlayer, damage, action));
		// Raised in the same frame the coroutine starts, before the hit lands and health is
		// reduced.
		all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardDoesDamage,
			action.origin.cardObj.GetComponent<match_CardBattlefield>(), -999,
			action.origin.cardObj.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo());
	}

	public void AnimAttackCardPlayer()
	{
		StartCoroutine(AttackCardPlayerIE2());
	}

	/// <summary>
	/// Card-to-player hit: rise, lunge to the target transform, and at impact show the effect,
	/// shockwave, sound and shake and lower health. The card then returns and the action is
	/// finished.
	/// </summary>
	private IEnumerator AttackCardPlayerIE(bool enemy, Transform enemyPlayer, int damage, UserAction action)
	{
		if (action.origin.cardObj.card.HasCardSkill(NorriFen.Card.CardSkillType.Camouflage))
		{
			GetComponent<match_CardBattlefield>().CamoAttackAnimOnOff(true);
			yield return new WaitForSeconds(0.5f);
		}
		tempXoffset = offset;
		origposition = gameObject.transform.localPosition;

		//if card x position is on the left side of the screen and it's an enemy card OR card x position is on the right side of the screen and it's NOT an enemy card
		if (origposition.x < 0 && enemy || origposition.x > 0 && !enemy)
			tempXoffset = 0.5f;

		// Raises the card's layer order for the whole move; the reset comes at the end.
		GetComponent<LayerOrderer>().AddToLayerOrder(10);

		yield return new WaitForSeconds(0.05f);

		attackTween = transform.DOLocalMoveZ(-2f, 0.05f).SetEase(Ease.OutCubic);
		yield return attackTween.WaitForCompletion();
		yield return attackTween.WaitForCompletion();

		// Lunges to the target transform's local position at z = -1 in 0.12 s.
		attackTween = transform.DOLocalMove(new Vector3(enemyPlayer.localPosition.x, enemyPlayer.localPosition.y, -1),
				0.12f)
			.SetEase(Ease.InSine);

		// This pause matches the lunge duration, so the impact effects fire as the card arrives.
		yield return new WaitForSeconds(0.12f);

		// Effects and shockwaves use the avatar's world position, not the target transform the
		// card moves to.
		Vector3 targetPos;
		if (enemy)
			targetPos = match_UiController.controller.enemyAvatar.position;
		else
			targetPos = match_UiController.controller.playerAvatar.position;

		//show effect depending on the damage
		match_EffectsController.controller.ShowEffect(Effects.AttackHit, new Vector3(targetPos.x,
			targetPos.y, -1f), origrotation);

		// Damage above 5 gives the Big shockwave with the AttackPlayer2 sound; 5 or less gives
		// Middle with AttackPlayer1.
		if (damage > 5)
		{
			ShockwaveController.manager.CreateShockwave(WaveSize.Big, targetPos, 0.5f, 1, 0.1f, 3);
			all_SoundController.SoundController.PlaySfx(SFX.AttackPlayer2);
		}
		else
		{
			ShockwaveController.manager.CreateShockwave(WaveSize.Middle, targetPos, 0.5f, 1, 0.1f, 3);
			all_SoundController.SoundController.PlaySfx(SFX.AttackPlayer1);
		}

		match_UiController.controller.ShakeCamera(ShakeLength.Short, ShakeStrength.Soft);

		// Health is lowered at impact, before the card flies back.
		if (enemy)
			match_GameLogic.GameLogic.DecreaseEnemyHealth(damage, true);
		else
			match_GameLogic.GameLogic.DecreaseLocalPlayerHealth(damage, true);

		yield return attackTween.WaitForCompletion();

		attackTween = transform.DOLocalMove(origposition, 0.3f).SetEase(Ease.OutBack);

		if (action.origin.cardObj.card.HasCardSkill(NorriFen.Card.CardSkillType.Camouflage))
			GetComponent<match_CardBattlefield>().CamoAttackAnimOnOff(false);
		yield return attackTween.WaitForCompletion();
		yield return new WaitForSeconds(0.15f);

		// The action ends only after the return and a 0.15 s pause.
		match_GameLogic.GameLogic.ActionDone(action, "AttackCardAnim:555");

		if (!GetComponent<match_CardBattlefield>().card.IsReadyToUse())
			GetComponent<match_CardBattlefield>().TurnLightsOff();

		GetComponent<LayerOrderer>().ResetLayerOrder();
	}

	//Placeholder animations
	private IEnumerator AttackCardPlayerIE2()
	{
		///Sets local orders
		GetComponent<LayerOrderer>().AddToLayerOrder(10);

		// Visual-only player hit with no health change or ActionDone. It always aims at the enemy
		// avatar, and the avatar's world position is used as a local target.
		origposition = gameObject.transform.localPosition;

		yield return new WaitForSeconds(0.15f);

		attackTween = transform.DOLocalMoveZ(-2f, 0.25f).SetEase(Ease.OutCubic);
		yield return attackTween.WaitForCompletion();

		var targetPos = match_UiController.controller.enemyAvatar.position;

		attackTween = transform.DOLocalMove(new Vector3(targetPos.x, targetPos.y, -1), 0.25f)
			.SetEase(Ease.InBack);

		// The 0.25 s wait matches the move, so the effect and shake fire at arrival.
		yield return new WaitForSeconds(0.25f);

		match_EffectsController.controller.ShowEffect(Effects.AttackHit, new Vector3(targetPos.x,
			targetPos.y, -1), origrotation);

		match_UiController.controller.ShakeCamera(ShakeLength.Short, ShakeStrength.Soft);

		yield return attackTween.WaitForCompletion();

		yield return new WaitForSeconds(0.05f);

		attackTween = transform.DOLocalMove(origposition, 0.5f).SetEase(Ease.OutBack);
		yield return attackTween.WaitForCompletion();

		//If there is something wrong at the attack, check here.
		Debug.Log("drawTweenEnd");
		yield return new WaitForSeconds(0.15f);
	}

	private IEnumerator PlaySound()
	{
		// Yields one 0.1 s wait and does nothing else.
		yield return new WaitForSeconds(0.1f);
	}
}
