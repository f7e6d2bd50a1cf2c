/*
 * Animates a row of quantum slots with DOTween: each QuantumHolder entry is an Image whose first
 * child is the point icon. The UpdateQuantum overloads drain icons from the top down by sliding
 * and fading them out, or fill upward by placing each at y -40, fading it in and raising it to 0.
 * UnlockUsableQuantum brightens a newly opened slot and fills up to it, while LockUsableQuantum
 * dims slots above a new cap. currentquantum, lastmaxquantum and tempNum carry state between
 * calls.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class match_QuantumController : MonoBehaviour
{
    public Image[] QuantumHolder;
    int currentquantum;
    int lastmaxquantum;
    Animator QuantumEffectAnimator;

    public Animator QuantumAnimator;
    float tempNum = 1;

    void Start()
    {
        for(int i = 0; i < QuantumHolder.Length; i++)
        {
            // Every slot starts dimmed to 40% alpha at once, since the duration is 0.
            QuantumHolder[i].DOFade(0.40f, 0);
        }
        QuantumEffectAnimator = this.GetComponent<Animator>();
    }

    public void UpdateQuantum(int value)
    {
        QuantumAnimator.enabled = false;
        all_SoundController.SoundController.PlaySfx(UI_SFX.QuantaUse);
        float durationFactor = 1f;
        if (currentquantum > value)
        {
            // Drains top down; for example, going from 5 to 2 touches slots 4, 3 and 2, with each
            // step lasting 0.25, 0.3125 and 0.375 s.
            for (int i = currentquantum - 1; i > value - 1; i--)

            {
                Sequence seq = DOTween.Sequence();
                seq.Append(QuantumHolder[i].transform.GetChild(0).DOLocalMoveY(-40, durationFactor * 0.25f)).Append(QuantumHolder[i].transform.GetChild(0).gameObject.GetComponent<Image>().DOFade(0, durationFactor * 0.25f));
                durationFactor += 0.25f;
            }

        }
        else
        {
            for (int i = currentquantum; i < value; i++)
            {
                Sequence seq = DOTween.Sequence();
                QuantumHolder[i].transform.GetChild(0).localPosition = new Vector3(0, -40);
                seq.Append(QuantumHolder[i].transform.GetChild(0).gameObject.GetComponent<Image>().DOFade(1, 0.1f + (tempNum * (0.1f))))
                    .Append(QuantumHolder[i].transform.GetChild(0).DOLocalMoveY(0, 0.1f + (tempNum * (0.1f))));
                // The fill tweens use tempNum, not durationFactor, so all points in one fill run at
                // the same speed.
                durationFactor += 0.25f;


            }

        }
        currentquantum = value;
    }

    /// <summary>
    /// Enemy variant with a different sound. tempNum grows by 0.25 per point and is not reset here,
    /// so tweens keep lengthening across calls until UnlockUsableQuantum resets it.
    /// </summary>
    public void UpdateQuantum(int value, bool enemy)
    {
        QuantumAnimator.enabled = false;
        all_SoundController.SoundController.PlaySfx(UI_SFX.QuantaRefresh);
        if (currentquantum > value)
        {
            for (int i = currentquantum - 1; i > value - 1; i--)
            {
                Sequence seq = DOTween.Sequence();
                // Unlike the other overload, the drain slides the icon to y 0 rather than -40
                // before fading it.
                seq.Append(QuantumHolder[i].transform.GetChild(0).DOLocalMoveY(0, tempNum * 0.25f)).
                    Append(QuantumHolder[i].transform.GetChild(0).gameObject.GetComponent<Image>().DOFade(0, tempNum * 0.25f));
                tempNum += 0.25f;
            }
        }
        else
        {
            for (int i = currentquantum; i < value; i++)
            {
                Sequence seq = DOTween.Sequence();
                QuantumHolder[i].transform.GetChild(0).localPosition = new Vector3(0, -40);
                seq.Append(QuantumHolder[i].transform.GetChild(0).gameObject.GetComponent<Image>().DOFade(1, 0.1f + (tempNum * (0.1f))))
                    .Append(QuantumHolder[i].transform.GetChild(0).DOLocalMoveY(0, 0.1f + (tempNum * (0.1f))));
                tempNum += 0.25f;
            }
        }
        currentquantum = value;
    }

    public void UnlockUsableQuantum(int value, int quantum)
    {
        // Ignores values below the highest unlocked slot, and value 0, which has no slot.
        if (value >= lastmaxquantum && value > 0)
        {
            QuantumAnimator.enabled = false;
            QuantumHolder[value - 1].DOFade(1, 2f);
            lastmaxquantum = value;
            tempNum = 1;
            // Fills from the new cap down to the current count; for example, value 5 with 2
            // current fills slots 4, 3 and 2. currentquantum then takes quantum, not value.
            for(int i = value - 1; i >= currentquantum; i--)
            {
                QuantumHolder[i].transform.GetChild(0).localPosition = new Vector3(0, -40);
                Sequence seq = DOTween.Sequence();
                seq.Append(QuantumHolder[i].transform.GetChild(0).gameObject.GetComponent<Image>().DOFade(1, 0.1f + (tempNum * (0.1f))))
                    .Append(QuantumHolder[i].transform.GetChild(0).DOLocalMoveY(0, 0.1f + (tempNum * (0.1f))));
                tempNum += 0.25f;
            }
            tempNum = 1;

            currentquantum = quantum;
            QuantumEffectAnimator.SetTrigger("Activate");
        }
    }

    public void LockUsableQuantum(int quantum)
    {
        for (int i = lastmaxquantum - 1; i >= quantum; i--)
        {
            // Fades each slot from the old cap down to quantum to 37% alpha over 2 s;
            // currentquantum is left as it was.
            QuantumHolder[i].DOFade(0.37f, 2f);
        }
        lastmaxquantum = quantum;
    }
}
