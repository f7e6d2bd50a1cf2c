/*
 * Queues mulligan card animations: SetAnimTrigger arms animator index-1 and records it,
 * ResetAnimTrigger undoes that, and ActivateAnimators enables each recorded animator one second
 * apart, then plays "CardGet" triggers on animators from slot 4 upward half a second apart and
 * empties the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;


public class anim_DelayAnimationCall : MonoBehaviour
{
  
    [SerializeField]
    public Animator[] MulliganCardAnim;

    int chosenindex = 0;

    List<int> listofAnimators = new List<int>();

    public void SetAnimTrigger(int index)
    {
                
            // index is 1-based: index 1 arms animator 0 with trigger "Card1T"; the same index
            // added twice is recorded twice.
            this.MulliganCardAnim[(index -1)].SetTrigger("Card" + index + "T");        

          
            listofAnimators.Add(index -1);

            listofAnimators.Sort();   

                
    }

    public void ResetAnimTrigger(int index)
    {
        this.MulliganCardAnim[(index -1)].ResetTrigger("Card" + index + "T");        

        listofAnimators.Remove(index -1);
    }

    public void CallActivateAnimators()
    {
        StartCoroutine(ActivateAnimators());
    }

    IEnumerator ActivateAnimators()
    {
        for(int i = 0; i < listofAnimators.Count; i++)
        {
            // Play 
            MulliganCardAnim[listofAnimators[i]].enabled = true;

            // Wait
            yield return new WaitForSeconds(1.0f);
        }

        for(int i = 0; i < listofAnimators.Count; i++)
        {
           
            // Call
            MulliganCardAnim[i + 4].SetTrigger("CardGet" + ( listofAnimators[i] + 1) + "T");

            // Play
            MulliganCardAnim[i + 4].enabled = true;

            // Wait
            yield return new WaitForSeconds(0.5f);

        }

        listofAnimators.Clear();
    }
}
