/*
 * Plays effect animations by firing triggers on the Animator of its own GameObject, one public
 * method per effect. Each trigger string has to match a trigger parameter in that Animator's
 * controller.
 */
using UnityEngine;

public class match_EffectController : MonoBehaviour {
    public Animator AController;

    private void Awake() {
        // Replaces any Animator assigned in the Inspector, so the component must sit on the same
        // GameObject as its Animator.
        AController = GetComponent<Animator>();
    }

    public void Attacked() {
        AController.SetTrigger("Attacked");
    }

    public void Defended() {
        AController.SetTrigger("Defend");
    }

    public void Healed() {
        AController.SetTrigger("Healed");
    }

    public void AttackUp() {
        AController.SetTrigger("AttackUp");
    }

    public void AttackDown() {
        AController.SetTrigger("AttackDown");
    }

    public void DefendUp() {
        AController.SetTrigger("DefendUp");
    }

    public void DefendDown() {
        AController.SetTrigger("DefendDown");
    }

    public void HealUp() {
        AController.SetTrigger("HealUp");
    }

    public void HealDown() {
        AController.SetTrigger("HealDown");
    }
}
