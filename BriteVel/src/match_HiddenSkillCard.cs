/*
 * A match_Card owned by the opponent player once Setup runs, with a target object that callers
 * switch on or off.
 */
using UnityEngine;

public class match_HiddenSkillCard : match_Card {
    public GameObject target;

    public void Setup(int fieldID) {
        cardOwner = all_PlayerController.PlayerController.GetOpponentPlayer();
    }

    public void EnableTarget() {
        target.SetActive(true);
    }

    public void DisableTarget() {
        target.SetActive(false);
    }
}
