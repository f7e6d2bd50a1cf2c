/*
 * Drives a dice animator with two buttons: stopping plays the end animation for a random face and
 * shows the reset button after 2.5 seconds, while resetting shows the roll button again after 1
 * second.
 */
using UnityEngine;
using UnityEngine.UI;






public class anim_SelectDiceRoll : MonoBehaviour
{
    [SerializeField]
    private Animator DiceAnim;

    [SerializeField]
    private GameObject DiceRollbtn;

    [SerializeField]
    private GameObject DiceResetbtn;

    public void StopRollDice()
    {
        // Integer Random.Range excludes its upper bound, so value is 0 to 3 and the trigger is
        // DiceEnd1 to DiceEnd4.
        int value = UnityEngine.Random.Range(0, 4);

        Debug.Log(value);

        DiceAnim.SetTrigger("DiceEnd" + (value + 1));

        Invoke("StopRoll", 2.5f);
        DiceRollbtn.SetActive(false);
    }

    public void StartRollDice()
    {
        DiceAnim.SetTrigger("ResetTrig");

        DiceResetbtn.SetActive(false);

        Invoke("ResetRoll", 1f);
    }

    private void ResetRoll()
    {
        DiceRollbtn.SetActive(true);
    }

    private void StopRoll()
    {
        DiceResetbtn.SetActive(true);
    }
}
