/*
 * Animates the match's top info bar between turn states by tweening eight UI graphics to preset
 * colours with DOTween. Start fills one five-entry colour array per graphic. Each state method
 * picks the same index across all eight arrays: 0 for the local turn, 2 for the enemy turn and 4
 * for mulligan and faction. During the enemy turn an Update-driven coroutine blinks Light1 until
 * PlayerTurn stops it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class match_UiInfoBar : MonoBehaviour {

	public Image TopBar1;
	public Image TopBar2;
	public Image TopBar3;
	public Image TopBar4;
	public Image TopBar5;
	public Image Light1;
	public Image Light2;
	public Image EndTurnLight1;
	public Image EndTurnLight2;
	public Text currentTurn;
	public Text details;
	public Text extraDetails;

	Color[] TopBar1Color;
	Color[] TopBar2Color;
	Color[] TopBar3Color;
	Color[] TopBar4Color;
	Color[] TopBar5Color;
	Color[] Light1Color;
	Color[] Light2Color;
	Color[] TextColor;
	/// <summary>
	/// Scratch list: Start adds five colours, then SetandClearColor copies them into one array and
	/// empties the list, so each batch must be added and stored in turn.
	/// </summary>
	List<Color> tempColor = new List<Color>();

	Tween LightBlink;
	float waittime = 1.0f;
	/// <summary>
	/// 0 means no blinking. 2 asks Update to start a cycle, and 1 marks a cycle in progress, so
	/// only one Notify runs at a time.
	/// </summary>
	int blink = 0;
	// Use this for initialization
	void Start () {
		tempColor.Add (new Color (70f / 255f, 59f / 255f, 1f));
		tempColor.Add (new Color (70f / 255f, 59f / 255f, 1f, 0f));
		tempColor.Add (new Color (1f, 59f / 255f, 59f / 255f));
		tempColor.Add (new Color (1f, 59f / 255f, 59f / 255f, 0f));
		tempColor.Add (new Color (1f, 59f / 255f, 59f / 255f, 0f));
		SetandClearColor (0);

		tempColor.Add(new Color(68f / 255f, 204f / 255f, 225f / 255f, 79f/ 255f));
		tempColor.Add(new Color(68f / 255f, 204f / 255f, 225f / 255f, 0f/ 255f));
		tempColor.Add(new Color(1f, 0f, 0f, 79f/ 255f));
		tempColor.Add(new Color(1f, 0f, 0f, 0f/ 255f));
		tempColor.Add(new Color(1f, 178f/ 255f, 0f, 84f/ 255f));
		SetandClearColor (1);

		tempColor.Add(new Color(31f/ 255f, 186f/ 255f, 172f/ 255f, 24.5f/ 255f));
		tempColor.Add(new Color(31f/ 255f, 186f/ 255f, 172f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(111f/ 255f, 31f/ 255f, 31f/ 255f, 53f/ 255f));
		tempColor.Add(new Color(111f/ 255f, 31f/ 255f, 31f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(160f/ 255f, 77f/ 255f, 0f, 53f/ 255f));
		SetandClearColor (2);

		tempColor.Add(new Color(118f/ 255f, 25f/ 255f, 25f/ 255f, 123.5f/ 255f));
		tempColor.Add(new Color(118f/ 255f, 25f/ 255f, 25f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(118f/ 255f, 25f/ 255f, 25f/ 255f, 123.5f/ 255f));
		tempColor.Add(new Color(118f/ 255f, 25f/ 255f, 25f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(118f/ 255f, 25f/ 255f, 25f/ 255f, 123.5f/ 255f));
		SetandClearColor (3);

		tempColor.Add(new Color(15f/ 255f, 21f/ 255f, 212f/ 255f, 1f));
		tempColor.Add(new Color(15f/ 255f, 21f/ 255f, 212f/ 255f, 0f));
		tempColor.Add(new Color(216f/ 255f, 15f/ 255f, 15f/ 255f, 1f));
		tempColor.Add(new Color(216f/ 255f, 15f/ 255f, 15f/ 255f, 0f));
		tempColor.Add(new Color(221f/ 255f, 121f/ 255f, 76f/ 255f, 1f));
		SetandClearColor (4);

		tempColor.Add(new Color(95f/ 255f, 191f/ 255f, 183f/ 255f, 51f/ 255f));
		tempColor.Add(new Color(95f/ 255f, 191f/ 255f, 183f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(246f/ 255f, 74f/ 255f, 74f/ 255f, 51f/ 255f));
		tempColor.Add(new Color(246f/ 255f, 74f/ 255f, 74f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(1f, 101f/ 255f, 0f, 61.5f/ 255f));
		SetandClearColor (5);

		tempColor.Add(new Color(118f/ 255f, 193f/ 255f, 173f/ 255f, 100f/ 255f));
		tempColor.Add(new Color(118f/ 255f, 193f/ 255f, 176f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(193f/ 255f, 76f/ 255f, 87f/ 255f, 100f/ 255f));
		tempColor.Add(new Color(193f/ 255f, 76f/ 255f, 87f/ 255f, 0f/ 255f));
		tempColor.Add(new Color(185f/ 255f, 97f/ 255f, 27f/ 255f, 147.5f/ 255f));
		SetandClearColor (6);

		tempColor.Add(new Color(1f, 1f, 1f, 1f));
		tempColor.Add(new Color(1f, 1f, 1f, 1f));
		tempColor.Add(new Color(1f, 1f, 1f, 1f));
		tempColor.Add(new Color(1f, 1f, 1f, 1f));
		tempColor.Add(new Color(1f, 1f, 1f, 1f));
		SetandClearColor (7);
	}

	void Update() {
		if(blink == 2)
		StartCoroutine (Notify());
	}

	/// <summary>
	/// Values 0 to 7 select TopBar1 to TopBar5, Light1, Light2 or the turn text; any other value
	/// only logs, and the list is cleared either way.
	/// </summary>
	void SetandClearColor(int value) {
		switch (value) {
		case 0:
			TopBar1Color = tempColor.ToArray ();
			break;
		case 1:
			TopBar2Color = tempColor.ToArray ();
			break;
		case 2:
			TopBar3Color = tempColor.ToArray ();
			break;
		case 3:
			TopBar4Color = tempColor.ToArray ();
			break;
		case 4:
			TopBar5Color = tempColor.ToArray ();
			break;
		case 5:
			Light1Color = tempColor.ToArray ();
			break;
		case 6:
			Light2Color = tempColor.ToArray ();
			break;
		case 7:
			TextColor = tempColor.ToArray ();
			break;
		default:
			Debug.Log("Invalid value");
			break;
		}
		tempColor.Clear ();
	}

	public void PlayerTurn() {
		KillTweens ();
		SetColors (0, 1.0f);
		currentTurn.text = "Your Turn";
		blink = 0;
		// Ends the enemy-turn blink loop; Light1 then settles at 0.2 alpha over one second.
		StopAllCoroutines ();
		Light1.DOFade (0.2f, waittime);
        all_SoundController.SoundController.PlaySfx(UI_SFX.YourTurnSound);
    }

	public void EnemyTurn() {
		KillTweens ();
		SetColors (2, 1.0f);
		currentTurn.text = "Enemy Turn";
		// Update sees 2 on the next frame and starts the Light1 blink loop.
		blink = 2;
        all_SoundController.SoundController.PlaySfx(UI_SFX.EnemyTurnSound);
    }

	public void MulliganPhase() {
		KillTweens ();
		SetColors (4, 1.0f);
		currentTurn.text = "Mulligan";
	}

	public void FactionPhase() {
		KillTweens ();
		SetColors (4, 1.0f);
		currentTurn.text = "Faction";
	}

	/// <summary>
	/// endvalue indexes the same arrays as the state methods. For example, 1 fades all five bars
	/// and both lights to alpha 0 while the text stays opaque white.
	/// </summary>
	public void SetTurnEnding(int endvalue, float duration) {
		SetColors(endvalue, duration);
	}

	void SetColors(int endvalue, float duration) {
		// Every array holds five entries, so checking TopBar1Color's length covers all eight.
		if (endvalue < TopBar1Color.Length) {
			TopBar1.DOColor (TopBar1Color [endvalue], duration);
			TopBar2.DOColor (TopBar2Color [endvalue], duration);
			TopBar3.DOColor (TopBar3Color [endvalue], duration);
			TopBar4.DOColor (TopBar4Color [endvalue], duration);
			TopBar5.DOColor (TopBar5Color [endvalue], duration);
			Light1.DOColor (Light1Color [endvalue], duration);
			Light2.DOColor (Light2Color [endvalue], duration);
			currentTurn.DOColor (TextColor [endvalue], duration);
		} else { 
			Debug.Log ("Invalid Value");
		}
	}

	/// <summary>
	/// Stops running colour and fade tweens so a new state's tweens do not compete with the old
	/// ones; a running LightBlink on Light1 is killed too.
	/// </summary>
	void KillTweens() {
		TopBar1.DOKill ();
		TopBar2.DOKill ();
		TopBar3.DOKill ();
		TopBar4.DOKill ();
		TopBar5.DOKill ();
		Light1.DOKill ();
		Light2.DOKill ();
		currentTurn.DOKill ();
	}

	/// <summary>
	/// blink goes to 1 first so Update does not start a second copy next frame. One cycle fades
	/// Light1 up and then down, waittime each, two seconds in all, and then sets 2 so Update begins
	/// the next cycle.
	/// </summary>
	IEnumerator Notify (){
		blink = 1;
		FadeInOutLights (1.0f);
		yield return LightBlink.WaitForCompletion ();

		FadeInOutLights (0.0f);
		yield return LightBlink.WaitForCompletion ();
		blink = 2;
	}

	void FadeInOutLights (float value)
	{
		// Kept so Notify can wait for this exact tween.
		LightBlink = Light1.DOFade(value, waittime);
	}
}
