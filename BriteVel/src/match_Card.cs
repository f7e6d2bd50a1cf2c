/*
 * A per-card component for a match that wraps a Card data object and drives the card's overlay
 * visuals. Stat and ID reads go through the Card unless debugCheat is set, in which case the
 * inspector fields are returned instead. SetAsNotReady fades in the not-ready overlay and
 * LaunchNotReadyPingPong pulses it, with the running tween kept in notReadyTween so SetAsReady can
 * kill it before fading the overlay out. It also holds a disabled overlay, a flag for an open
 * skill popup, and a list of temporary skills kept separate from the Card's own skills. Both
 * SetupCard overloads and UnregisterEventHandler are empty virtual hooks for subclasses.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using NorriFen;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class match_Card : MonoBehaviour {
	public Card card = new Card();
    public List<EventSkill> cardsEventSkills = new List<EventSkill>();
    public SkillEventType eventSkillType = SkillEventType.Invalid;
    [Header("Debug/Cheating")]
    public bool debugCheat = false;
    public Card.CardRarityTypes cardRarity = new Card.CardRarityTypes();
    public Card.RaceType raceType = new Card.RaceType();
    public int originHealth = 0;
    public int currentHealth = 0;
    public int originAttack = 0;
    public int currentAttack = 0;
    public int originCost = 0;
    public int currentCost = 0;
    public int originMaxSkillMeter = 0;
    public int currentSkillMeter = 0;

    public string cardID = "ST0000";
    public string oldCardID = string.Empty;
    public string cardName = string.Empty;
    public int cardObjectID {
        get { return card.cardObjectID; }
        set { card.cardObjectID = value; }
    }
    public string securityCardID = "AB0000";
    public bool isArtefact = false;
    public int summon_id = 0;
    public int support_id = 0;
    public int defeat_id = 0;
    public int special_id = 0;
    [Space]
    public all_Player cardOwner;
    public int baseOrder;
    [Header("BaseCard SpriteRenderers")]
    [Header("Images")]
    public SpriteRenderer notReadyToUseRenderer;
    public SpriteRenderer cardPictureRenderer;
    public SpriteRenderer disabledRenderer;
    private bool showingSkillInfo = false;
    private bool isDisabled = false;
    private Tween notReadyTween;

    public bool isFactionUsed = false;

    /// <summary>
    /// With debugCheat on, only the four listed filters map to the origin fields and any other
    /// filter gives 0. For example, HP returns originHealth. Otherwise the Card answers.
    /// </summary>
    public int GetBaseValue(Card.FilterTypes filterType) {
        if (debugCheat) {
            switch (filterType) {
                case Card.FilterTypes.HP: return originHealth;
                case Card.FilterTypes.COST: return originCost;
                case Card.FilterTypes.DMG: return originAttack;
                case Card.FilterTypes.GAUGEMETERMAX: return originMaxSkillMeter;
                default: return 0;
            }
        }
        return card.GetBaseValue(filterType);
    }

    /// <summary>
    /// Uses the same switch as GetBaseValue but reads the current fields. GAUGEMETERMAX maps to
    /// currentSkillMeter here, not to a maximum.
    /// </summary>
    public int GetCurrentValue(Card.FilterTypes filterType) {
        if (debugCheat) {
            switch (filterType) {
                case Card.FilterTypes.HP: return currentHealth;
                case Card.FilterTypes.COST: return currentCost;
                case Card.FilterTypes.DMG: return currentAttack;
                case Card.FilterTypes.GAUGEMETERMAX: return currentSkillMeter;
                default: return 0;
            }
        }
        return card.GetCurrentValue(filterType);
    }

    public string GetCardID() {
        if (debugCheat) return cardID;
        return card.GetCardID(); 
    }

    /// <summary>
    /// Lowers alpha by deltaTime*speed each frame until it reaches or passes the target, so it can
    /// overshoot by one step: speed 2 at 0.016s per frame steps 0.032. Negative targets clamp to 0,
    /// and only a target of 0 deactivates the object afterwards.
    /// </summary>
    IEnumerator FadeOutSpriteRenderer(float targetAlpha, float speed, SpriteRenderer spriteR) {
        Color fadeColor = spriteR.color;
        if(targetAlpha < 0) targetAlpha = 0;
        while (fadeColor.a > targetAlpha) {
            fadeColor.a -= Time.deltaTime*speed;
            spriteR.color = fadeColor;
            yield return null;
        }
        if (targetAlpha <= 0) spriteR.gameObject.SetActive(false);
    }

    /// <summary>
    /// The object is activated first so the fade can be seen. The target is clamped to 1, and the
    /// object is left active when the fade ends.
    /// </summary>
    IEnumerator FadeInSpriteRenderer(float targetAlpha, float speed, SpriteRenderer spriteR) {
        spriteR.gameObject.SetActive(true);
        Color fadeColor = spriteR.color;
        if (targetAlpha > 1) targetAlpha = 1;
        while (fadeColor.a < targetAlpha) {
            fadeColor.a += Time.deltaTime * speed;
            spriteR.color = fadeColor;
            yield return null;
        }
    }


    /// <summary>
    /// The fade direction comes from comparing the current alpha with the target. If they are
    /// equal, no coroutine starts.
    /// </summary>
    public void CrossFadeAlpha(float targetAlpha, float speed, SpriteRenderer spriteR) {
        if (spriteR.color.a > targetAlpha) StartCoroutine(FadeOutSpriteRenderer(targetAlpha, speed, spriteR));
        else if (spriteR.color.a < targetAlpha) StartCoroutine(FadeInSpriteRenderer(targetAlpha, speed, spriteR));
    }

    /// <summary>
    /// Runs unless the card both has Flash and is ready to use. It resets the overlay to alpha 0,
    /// shows it, fades it to full over 0.6s after a 2s delay, and marks the Card not ready.
    /// </summary>
    public void SetAsNotReady() {
		if (!card.HasCardSkill(Card.CardSkillType.Flash) || !card.IsReadyToUse()) {
			Color setColor = new Vector4(1, 1, 1, 0);
			notReadyToUseRenderer.color = setColor;
			notReadyToUseRenderer.gameObject.SetActive(true);
			notReadyToUseRenderer.DOFade(1f, 0.6f).SetDelay(2);
			card.SetCardReady(false);
		}
    }

    /// <summary>
    /// Starts the pulse only on an active GameObject, because Unity cannot run coroutines on
    /// inactive objects.
    /// </summary>
    public void LaunchNotReadyPingPong() {
        if (gameObject.active) {
            StartCoroutine(NotReadyPingPong());
        }
    }

    /// <summary>
    /// Each cycle fades to 0.4 and then to 0.8, waiting for each tween to finish. It restarts
    /// itself while the card is neither ready to use nor ready to defend.
    /// </summary>
    IEnumerator NotReadyPingPong() {
        notReadyTween = notReadyToUseRenderer.DOFade(0.4f, 0.6f).SetDelay(0.5f);
        yield return notReadyTween.WaitForCompletion();
        notReadyTween = notReadyToUseRenderer.DOFade(0.8f, 0.6f).SetDelay(0.3f);
        yield return notReadyTween.WaitForCompletion();
        if (!card.IsReadyToUse() && !card.IsReadyToDefend()) {
            StartCoroutine(NotReadyPingPong());
        }
    }


    public List<EventSkill> GetEventSkills() {
        return cardsEventSkills;
    }

    public bool HasEventSkill() {
        return (cardsEventSkills.Count > 0) ? true : false;
    }

    /// <summary>
    /// Clears summon sickness, sets readiness to the argument, and marks the card ready to defend
    /// whatever the argument is. The fade-out duration equals the overlay's current alpha, so full
    /// opacity takes 1s and half opacity takes 0.5s. When the fade completes, the overlay is
    /// deactivated.
    /// </summary>
    public void SetAsReady(bool readyToUse = true) {
        StopCoroutine("NotReadyPingPong");
        if (notReadyTween != null) {
            notReadyTween.Kill();
        }
        card.summonSickness = false;
        card.SetCardReady(readyToUse);
        card.SetCardReadyToDefend(true);
        notReadyToUseRenderer.DOFade(0.0f, notReadyToUseRenderer.color.a)
            .OnComplete(SetInactiveNotReadyToUse);
    }

    void SetInactiveNotReadyToUse() {
        notReadyToUseRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both branches leave the disabled overlay active. Disabling shows it at 0.75 alpha, and
    /// enabling makes it fully transparent.
    /// </summary>
    public void SetIsDisable(bool isDisabled) {
        this.isDisabled = isDisabled;
        Debug.Log("Debuggin name: " + cardName);
        Debug.Log("Debuggin container: " + card.cardType);
        Debug.Log("GO " + this.gameObject.name);
		if (isDisabled) {
			disabledRenderer.gameObject.SetActive(true);
			disabledRenderer.color = new Color(1, 1, 1, 0.75f);
		}
		else {
			disabledRenderer.color = new Color(1, 1, 1, 0);
			disabledRenderer.gameObject.SetActive(true);
		}
    }

    public bool GetIsDisabled() {
        return isDisabled;
    }

    /// <summary>
    /// These three members track whether a skill popup opened from this card is showing.
    /// </summary>
    public void ShowingPopUp() {
        showingSkillInfo = true;
    }

    public void ClosedPopUp() {
        showingSkillInfo = false;
    }

    public bool ShowingInfoFromThisCard() {
        return showingSkillInfo;
    }

    /// <summary>
    /// AddTempSkill keeps this list free of duplicates and of skills the Card already has.
    /// </summary>
    public List<Card.CardSkillType> tempSkillsAdded = new List<Card.CardSkillType>();

    public virtual void UnregisterEventHandler() { }

    public virtual void SetupCard(string userID, string cardID, Card.CardType cardType,
        Card.PlacedType placedType, CardMod cardmod = null) { }
    
    public virtual void SetupCard(string userID, Dictionary<string, object> cardReference,
        CardMod cardmod = null) { }

    /// <summary>
    /// Climbs transform.parent until it reaches the root and returns that GameObject. A parentless
    /// obj returns itself, and a null input returns null.
    /// </summary>
    internal GameObject GetParent(GameObject obj) {
        if (obj != null) {
            GameObject temp = obj;
            bool parentLoop = true;
            while (parentLoop) {
                if (temp.transform.parent != null) {
                    temp = temp.transform.parent.gameObject;
                }
                else {
                    parentLoop = false;
                }
            }
            return temp;
        }
        return null;
    }

    /// <summary>
    /// Fades the UI Image to alpha 0 ignoring timeScale, then waits the given time plus one frame.
    /// </summary>
    public IEnumerator CrossFadeToTransparentAndSetInactive(Image objImage, float time) {
        objImage.CrossFadeAlpha(0f, time, true);
        yield return new WaitForSeconds(time);
        yield return null;
    }

    /// <summary>
    /// Scans both lists in full without stopping early. The skill is added only when neither list
    /// contains it.
    /// </summary>
    public void AddTempSkill(Card.CardSkillType skill) {
        bool alreadyAdded = false;
        for (int i = 0; i < tempSkillsAdded.Count; i++) {
            if (tempSkillsAdded[i] == skill) {
                alreadyAdded = true;
            }
        }
        for (int i = 0; i < card.GetCardSkills().Count; i++) {
            if (card.GetCardSkills()[i].skillType == skill) {
                alreadyAdded = true;
            }
        }
        if (!alreadyAdded) {
            tempSkillsAdded.Add(skill);
        }
    }

    /// <summary>
    /// With removeAll set, the list is cleared and skill is ignored. Otherwise the first matching
    /// entry is removed if one exists. With the default of None, only an added None entry is
    /// removed.
    /// </summary>
    public void RemoveTempSkill(Card.CardSkillType skill = Card.CardSkillType.None, bool removeAll = false) {
        if (!removeAll) {
            bool skillFound = false;
            for (int i = 0; i < tempSkillsAdded.Count; i++) {
                if (tempSkillsAdded[i] == skill) {
                    skillFound = true;
                }
            }
            if (skillFound) {
                tempSkillsAdded.Remove(skill);
            }
        }
        else {
            tempSkillsAdded.Clear();
        }
    }
}
