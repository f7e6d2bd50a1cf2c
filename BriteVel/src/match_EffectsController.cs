/*
 * Spawns visual effect prefabs at a given position and rotation through one shared instance.
 * ShowEffect skips Effects.Invalid, asks GetEffect for the prefab assigned to that value in the
 * Inspector and instantiates a copy. Values without their own case fall back to attackSpark.
 */
using UnityEngine;

public class match_EffectsController : MonoBehaviour {
    public static match_EffectsController controller { get; private set; }

    private void Awake() {
        if (controller != null && controller != this) {
            Debug.Log("Destroy EffectsController obj");
            // Only this component is destroyed, not its GameObject, and controller keeps pointing
            // at the first instance.
            Destroy(this);
            return;
        }
        controller = this;
    }

    public void ShowEffect(Effects effect, Vector3 position, Quaternion rotation) {
        if (effect != Effects.Invalid) {
            Instantiate(GetEffect(effect), position, rotation);
        }
    }

    private GameObject GetEffect(Effects effect) {
        GameObject ret = null;

        switch (effect) {
            case Effects.AttackSpark:
                ret = attackSpark;
                break;

            case Effects.AttackSparkBlue:
                ret = attackSparkBlue;
                break;

            case Effects.AttackSparkViolet:
                ret = attackSparkViolet;
                break;

            case Effects.AttackHit:
                ret = attackHit;
                break;

            case Effects.UnstoppableHit:
                ret = unstoppableHit;
                break;

            // Any Effects value not listed above spawns the plain attack spark; Invalid never
            // reaches here because ShowEffect filters it out.
            default:
                ret = attackSpark;
                break;
        }

        return ret;
    }

    public GameObject[] ListOfEffect;

    public GameObject attackSpark;

    public GameObject attackSparkBlue;

    public GameObject attackSparkViolet;

    public GameObject attackHit;

    public GameObject unstoppableHit;
}
