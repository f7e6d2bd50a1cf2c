/*
 * Plays a chosen UI sound through the sound controller, or switches this object's AudioSource to
 * DeckSelectionMusic and plays it looping.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

    public UI_SFX sound = UI_SFX.None;
    public AudioClip DeckSelectionMusic;


    public void PlaySound()
    {
        all_SoundController.SoundController.PlaySfx(sound);
    }

	public void ChangeSound()
	{
        GetComponent<AudioSource>().clip = DeckSelectionMusic;

        GetComponent<AudioSource>().Play();
		GetComponent<AudioSource> ().loop = true;
	}
}
