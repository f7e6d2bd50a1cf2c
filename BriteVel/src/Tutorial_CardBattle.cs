/*
 * Drives the visuals of a card lying on the tutorial battlefield: its health number, overlay
 * layers for frozen, disabled, ready, target and selected states, and short coroutine animations
 * for attacks, damage, shaking and destruction. Other code calls the public methods, and turn
 * changes arrive through OnTurnChanged, which makes the card usable again and clears its disabled
 * and not-ready overlays. Each animation is a coroutine started on this MonoBehaviour, so it stops
 * when the card's GameObject is destroyed. DestroyCard removes the game-state, turn and scene
 * handlers first, then plays the explosion and destroys the object; Start must have run by then so
 * the explosion prefab is loaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class Tutorial_CardBattle : MonoBehaviour
{
	[Header("Numeric Vars")]
	public int cardHealth;
	/// <summary>
	/// Backing value for currentCardHealth; assign through the property so the displayed number
	/// stays in step.
	/// </summary>
	private int _currentCardHealth;
	public int cost;
	[Header("Status")]
	[Header("Starting DirectionTypes")]
	public bool readyToUse;
	[Header("StartingSideValues")]
	public int topValue;
	public int rightValue;

	/// <summary>
	/// These backing fields are public, so setting _bottomValue or _leftValue directly skips the
	/// property setters below.
	/// </summary>
	public int _bottomValue;
	public int _leftValue;

	[Header("Images")]
	public GameObject canvas;
	public Image damagedLayer;
	public GameObject selectedLayer;
	public GameObject targetLayer;
	public Image disabledLayer;
	private bool isDisabled;
	public Image topTypeIcon;
	public Image topTypeValue;
	public Image rightTypeIcon;
	public Image rightTypeValue;
	public Image bottomTypeIcon;
	public Image bottomTypeValue;
	public Image leftTypeIcon;
	public Image leftTypeValue;
	public Image readyToUseLayer;
	public Image cardHealthValue;
	public Image cardCostValue;
	public Image freezedLayer;
	private int skillEffectUsedInTurn;
	private int skillEffectValue;

	private SkillType usedSkillEffect=SkillType.None;

	[Header("Rumble Effect")]
	public float shakeTime = 0.25f;
	public float shakeAmount = 0.22f;
	public float shakeDecreaseFactor = 1f;

	public int currentCardHealth
	{
		get{
			return _currentCardHealth;
		}
		// Stores the value, then builds the sprite name by appending the number to the large green
		// digit path, so a value of 3 gives that path followed by "3"; cardHealthValue must be
		// assigned.
		set{
			this._currentCardHealth=value;
			cardHealthValue.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Green_L)+currentCardHealth); 
		}
	}

	public int bottomValue
	{
		get{return this._bottomValue;}
		set	{this._bottomValue = value;UpdateValueSprites();}
	}

	public int leftValue
	{
		get{return this._leftValue;}
		set {this._leftValue=value;UpdateValueSprites();}
	}

	/// <summary>
	/// Activates the freeze overlay and fades it to full alpha over 1 s, ignoring Time.timeScale.
	/// </summary>
	public void Freeze()
	{
		this.freezedLayer.gameObject.SetActive (true);
		this.freezedLayer.CrossFadeAlpha (1,1,true);
	}

	public void RevertFreeze()
	{
		StartCoroutine (this.UndoFreeze ());
	}

	/// <summary>
	/// Fades the overlay out over 1 s and waits that same second before deactivating it, so the
	/// fade is seen before the object is hidden.
	/// </summary>
	IEnumerator UndoFreeze()
	{
		this.freezedLayer.CrossFadeAlpha (0,1,true);
		yield return new WaitForSeconds (1);
		this.freezedLayer.gameObject.SetActive (false);
	}

	/// <summary>
	/// Only the overlay fades here; the readyToUse flag is left unchanged.
	/// </summary>
	public void SetAsNotReady()
	{
		this.readyToUseLayer.CrossFadeAlpha (1,1,true);
	}
	public void SetAsReady()
	{
		this.readyToUseLayer.CrossFadeAlpha (0,1,true);
	}

	/// <summary>
	/// Stores the flag and fades the disabled overlay either to 0.75 alpha or back to 0 over half a
	/// second.
	/// </summary>
	public void SetIsDisable( bool isDisabled)
	{
		this.isDisabled = isDisabled;
		if (isDisabled) {
			this.disabledLayer.CrossFadeAlpha (0.75f, 0.5f, true);

		} else {
			this.disabledLayer.CrossFadeAlpha (0f, 0.5f, true);

		}

	}

	public void OnStateChanged(GameStates currentGameState)
	{

	}

	/// <summary>
	/// Runs the same way for any player's turn, since the argument is never read.
	/// </summary>
	public void OnTurnChanged( all_Player currentActivePlayer)
	{
			readyToUse = true;

			SetIsDisable (false);
			SetAsReady ();
	}

	private void ShowAttackAnim()
	{
		StartCoroutine (this.AttackAnim());
	}

	/// <summary>
	/// Grows the canvas from scale 1 to 1.5 over 0.2 s and then back; at timer 0.1 the fraction is
	/// 0.5, giving scale 1.25. The exact scales set after each loop make up for the last frame
	/// stopping short of fraction 1.
	/// </summary>
	IEnumerator AttackAnim()
	{
		float animTime = 0.2f;
		float timer = 0;

		while (timer < animTime)
		{
			float fraction = (timer / animTime);
			canvas.transform.localScale = new Vector3(1+0.5f*fraction,1+0.5f*fraction,1);
			timer += Time.deltaTime;
			yield return null;
		}

		canvas.transform.localScale = new Vector3(1.5f,1.5f,1);

		timer = 0;
		while (timer < animTime)
		{
			float fraction = (timer / animTime);
			canvas.transform.localScale = new Vector3(1.5f-0.5f*fraction,1.5f-0.5f*fraction,1);
			timer += Time.deltaTime;
			yield return null;
		}
		canvas.transform.localScale = new Vector3(1,1,1);
		yield return null;
	}

	private void UpdateValueSprites()
	{
	}

	public void AttackerAnimCast()
	{
		StartCoroutine (this.AttackerAnimIE());
	}

	/// <summary>
	/// Plays the same grow-and-shrink pulse as AttackAnim, started publicly through
	/// AttackerAnimCast.
	/// </summary>
	IEnumerator AttackerAnimIE()
	{
		float animTime = 0.2f;
		float timer = 0;

		while (timer < animTime)
		{
			float fraction = (timer / animTime);
			canvas.transform.localScale = new Vector3(1+0.5f*fraction,1+0.5f*fraction,1);
			timer += Time.deltaTime;
			yield return null;
		}

		canvas.transform.localScale = new Vector3(1.5f,1.5f,1);

		timer = 0;
		while (timer < animTime)
		{
			float fraction = (timer / animTime);
			canvas.transform.localScale = new Vector3(1.5f-0.5f*fraction,1.5f-0.5f*fraction,1);
			timer += Time.deltaTime;
			yield return null;
		}
		canvas.transform.localScale = new Vector3(1,1,1);
		yield return null;
	}

	public void DefenseEffect()
	{
		// Loads the prefab from Resources on every call and places the new instance at the card's
		// position.
		GameObject defenseEffect = Instantiate(Resources.Load("BattlefieldAssets/DefendEffect", typeof(GameObject))) as GameObject;
		defenseEffect.transform.position = this.transform.position;
	}

	public void AttackEffect()
	{
		GameObject attackEffect = Instantiate(Resources.Load("BattlefieldAssets/AttackEffect", typeof(GameObject))) as GameObject;
		attackEffect.transform.position = this.transform.position;

		RumbleCard ();
	}

	/// <summary>
	/// Flashes the damage overlay solid red, then lerps only its alpha to zero over 0.5 s;
	/// Color.Lerp clamps t, so overshoot on the last frame still ends at endColor.
	/// </summary>
	IEnumerator DamagedLayerAnimIE()
	{
		Color endColor = new Color(1,0,0,0);

		float animTime = .5f;
		float timer = 0;

		damagedLayer.color = Color.red;
		while (timer < animTime)
		{
			timer += Time.deltaTime;

			damagedLayer.color = Color.Lerp(Color.red, endColor,timer/animTime);

			yield return null;
		}

		damagedLayer.color = endColor;

		yield return null;
	}

	void OnSceneWillChange()
	{
		UnregisterEventHandler ();
	}

	/// <summary>
	/// Handlers are removed before the delay, so event callbacks no longer reach a card that is
	/// about to be destroyed.
	/// </summary>
	public void DestroyCard()
	{
		UnregisterEventHandler ();
		StartCoroutine (this.DestroyRoutine ());
	}

	public void UnregisterEventHandler()
	{
		match_GameStateMachine.OnGameStateChanged -= this.OnStateChanged;
		match_GameStateMachine.OnTurnChanged -= this.OnTurnChanged;
		all_SceneController.OnSceneWillChange -= this.OnSceneWillChange;
	}

	/// <summary>
	/// Waits 0.2 s, spawns the explosion 0.5 lower on z than the card, waits 0.5 s more, then
	/// destroys the whole card object.
	/// </summary>
	IEnumerator DestroyRoutine()
	{
		yield return new WaitForSeconds (0.2f);
		Instantiate(cardExplosion,new Vector3(transform.position.x,transform.position.y,transform.position.z-0.5f),Quaternion.identity);
		yield return new WaitForSeconds (0.5f);

		Destroy (this.gameObject);

	}

	GameObject cardExplosion;
	void Start()
	{

		cardExplosion = (GameObject)Resources.Load ("CardExplosion", typeof(GameObject));
	}

	public void EnableTargetLayer()
	{
		targetLayer.SetActive (true);
		targetLayer.GetComponent<Image> ().CrossFadeAlpha (1f, .2f, true);
	}

	/// <summary>
	/// Restores full alpha instantly before hiding, so a later EnableTargetLayer starts visible at
	/// alpha 1.
	/// </summary>
	public void DisableTargetLayer()
	{
		targetLayer.GetComponent<Image> ().CrossFadeAlpha (1f, .0f, true);
		targetLayer.SetActive (false);
	}

	public void EnableSelectedLayer()
	{
		selectedLayer.SetActive (true);
		targetLayer.GetComponent<Image> ().CrossFadeAlpha (1f, .2f, true);
	}

	public void DisableSelectedLayer()
	{
		targetLayer.GetComponent<Image> ().CrossFadeAlpha (1f, .0f, true);
		selectedLayer.SetActive (false);
	}

	public void RumbleCard()
	{
		StartCoroutine (this.RumbleCardIE ());
	}

	/// <summary>
	/// Jitters the first child rather than the card root, which leaves the card's own position
	/// untouched, and snaps the child back to zero when the time runs out.
	/// </summary>
	IEnumerator RumbleCardIE()
	{
		float tempShakeTime = shakeTime;
		while (tempShakeTime > 0)
		{
			Vector3 randomVector = UnityEngine.Random.insideUnitSphere * shakeAmount;
			this.transform.GetChild (0).transform.localPosition = UnityEngine.Random.insideUnitSphere * shakeAmount;
			tempShakeTime -= Time.deltaTime * shakeDecreaseFactor;
			yield return null;
					}

		this.transform.GetChild(0).transform.localPosition = Vector3.zero;
		yield return null;
	}

	/// <summary>
	/// Maps 0, 1 and 2 to the red, purple and blue large digit paths; any other value yields an
	/// empty string.
	/// </summary>
	private string CheckTypeValue(int type)
	{
		string spriteName = string.Empty;

		switch (type)
		{
		case 0:
			return  all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Red_L) ;
		case 1:
			return  all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Purple_L); ;
		case 2:
			return  all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Blue_L); ;
		default:
			return spriteName;
		}
	}
}
