/*
 * Drives the end-turn button's look: its first child's Image is a glow and its second child holds
 * the label Text. HintEndTurnButton starts a pulsing glow coroutine by name. StartPlayerTurn and
 * StopButtonGlowing both stop it, and only StopButtonGlowing also hides the glow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_EndButtonController : MonoBehaviour {

    private Image _glow;
    private Text _buttonText;

    public bool PlayerTurn;
    public bool enemyTurn;
    public bool hint;

    IEnumerator glowRoutine;

    float lerpTime = 1f;
    public float speed = 2f;

    // Use this for initialization
    void Start() {
        _glow = transform.GetChild(0).GetComponent<Image>();
        try {
            // If there is no second child, the exception is only logged and _buttonText stays
            // null.
            _buttonText = transform.GetChild(1).GetComponentInChildren<Text>();
        }
        catch (System.Exception e) {
            Debug.Log(e.Message);
        }
    }

    public void StartPlayerTurn() {

        // StopCoroutine with a string stops only coroutines started with the same string, which is
        // why HintEndTurnButton starts the glow by name.
        StopCoroutine("IELerpGlow");
        _buttonText.color = Color.white;
        _buttonText.text = "End Turn";
    }

    public void HintEndTurnButton() {
        StartCoroutine("IELerpGlow");

    }

    public void StopButtonGlowing() {
        StopCoroutine("IELerpGlow");
        _glow.color = new Color(_glow.color.r, _glow.color.g, _glow.color.b, 0f);
    }

    IEnumerator IELerpGlow() {
        Color startingColor = _glow.color;

        float elapsedTime = 0f;

        while (elapsedTime <= lerpTime) {
            // Alpha is |sin(Time.time * speed)|, between 0 and 1; with speed 2 the glow fades in
            // and out about every 1.57 seconds (pi / 2).
            float tempAlpha = Mathf.Abs(Mathf.Sin(Time.time * speed));
            _glow.color = new Color(startingColor.r, startingColor.g, startingColor.b, tempAlpha);
            yield return null;
        }
        elapsedTime = 0f;
        yield return null;
    }
}
