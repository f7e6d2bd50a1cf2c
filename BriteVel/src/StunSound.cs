/*
 * Plays the stun sound effect through the shared sound controller when CallStunSound is called.
 */
using UnityEngine;
using static all_SoundController;

public class StunSound : MonoBehaviour
{

	public void CallStunSound()
	{
		SoundController.PlaySfx(SFX.Stun, false);
	}

}
