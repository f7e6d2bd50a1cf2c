/*
 * Card preview that appears near a point. ShowDescCard fills it through match_CardHand, positions
 * it, and starts a coroutine that grows it after a delay. HideDescCard stops that coroutine and
 * collapses the card. Shown blocks a second show until the card is hidden, and Disabled blocks
 * showing entirely.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

	public class match_UiDescCard : MonoBehaviour
	{
		private bool Shown;
		public bool Disabled;

		private Tween scale;
		WaitForSeconds waitTime = new WaitForSeconds(0.025f);

		public bool IsDescCardShown()
		{
			return Shown;
		}

		public void ShowDescCard(string userID, Dictionary<string, object> cardReference, Vector3 position, float offset = 0, BoxPosition placement = BoxPosition.Above)
		{
			if (!Shown && !Disabled)
			{
				Shown = true;
				gameObject.GetComponent<match_CardHand>().SetupCard(userID, cardReference, null);
				gameObject.transform.localPosition = position + AddOffSet(offset, placement);
				StartCoroutine(ScaleDescCardIE());
			}
		}

		private IEnumerator ScaleDescCardIE()
		{
			// The first tween targets zero scale over 1.25 seconds and serves as the delay before
			// the 0.5 second grow to 0.85.
			Tween scale2 = gameObject.transform.DOScale(Vector3.zero, 1.25f);
			yield return scale2.WaitForCompletion();
			scale = gameObject.transform.DOScale(new Vector3(0.85f, 0.85f), 0.5f).SetEase(Ease.InOutCirc);

			yield return scale2.WaitForCompletion();
			gameObject.GetComponent<match_CardHand>().textCanvas.gameObject.SetActive(false);
			gameObject.GetComponent<match_CardHand>().textCanvas.gameObject.SetActive(true);
		}

		public void HideDescCard()
		{
			if (scale != null && scale.IsPlaying())
			{
				scale.Kill(false);
				StopAllCoroutines();
			}
			// Stopping coroutines whether or not the tween is playing keeps a pending grow from
			// showing the card again after it is hidden.
			StopAllCoroutines();
			gameObject.transform.localScale = Vector3.zero;
			Shown = false;

		}

		Vector3 AddOffSet(float offset, BoxPosition pos)
		{
			switch (pos)
			{
				case BoxPosition.Above:
					return new Vector3(0, offset);
				case BoxPosition.Below:
					return new Vector3(0, -offset);
				case BoxPosition.Right:
					return new Vector3(offset, 0);
				case BoxPosition.Left:
					return new Vector3(-offset, 0);
				default:
					return new Vector3(0, 0);
			}


		}
	}
