/*
 * Collects the sprite renderers and canvases of a card object so they can be moved in sorting
 * order and faded together. Awake gathers the object's own renderer and canvas and those of each
 * active child. When a battlefield card component is present, it also gathers the card lights and
 * all children, inactive ones included, of the four gauge bars. AddToLayerOrder adds an offset to
 * every collected sorting order and remembers it, and ResetLayerOrder subtracts that offset again.
 * The fade methods tween sprite alpha with DOTween and switch canvases on or off.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LayerOrderer : MonoBehaviour {

	/// <summary>
	/// Offset last passed to AddToLayerOrder; ResetLayerOrder subtracts it. Only the most recent
	/// offset is kept. With a base order of 3, adding 10 and then 5 gives 18, and a reset returns
	/// it to 13, not 3.
	/// </summary>
	private int newTempOrderInLayer;
	private List<SpriteRenderer> spriteRenderer = new List<SpriteRenderer>();
	private List<Material> material             = new List<Material>();
	private List<SpriteRenderer> lightRenderer = new List<SpriteRenderer>();
	private List<Canvas> canvas                 = new List<Canvas>();

	void Awake () {

		// Includes this transform itself; AddSpriterenderers skips it, since its own SpriteRenderer
		// and Canvas are added below.
		var childs = this.transform.GetComponentsInChildren<Transform>();

		match_CardBattlefield card = GetComponent<match_CardBattlefield>();

		if(this.GetComponent<SpriteRenderer>() != null)
		{
			Debug.Log("ADDD MEATERIALSSS222");
			spriteRenderer.Add(this.GetComponent<SpriteRenderer>());

			if (this.GetComponent<SpriteRenderer>().material != null)
			{
				Debug.Log("ADDD MEATERIALSSS");

			}
		}

		if(this.GetComponent<Canvas>() != null)
		{
			canvas.Add(this.GetComponent<Canvas>());
		}

		AddSpriterenderers(childs);

		// Card lights are added even when they are not children of this transform.
		if (card != null)
		{
			for (int i = 0; i < card.cardLights.Length; i++)
			{
				spriteRenderer.Add(card.cardLights[i]);
			}

			if (card.gauge1bar != null)
			{
				// Passing true includes inactive gauge children, so hidden gauge parts are also
				// sorted and faded.
				var gaugChilds = card.gauge1bar.transform.GetComponentsInChildren<Transform>(true);

				AddSpriterenderers(gaugChilds);

				gaugChilds = card.gauge2bar.transform.GetComponentsInChildren<Transform>(true);

				AddSpriterenderers(gaugChilds);

				gaugChilds = card.gauge3bar.transform.GetComponentsInChildren<Transform>(true);

				AddSpriterenderers(gaugChilds);

				gaugChilds = card.gauge4bar.transform.GetComponentsInChildren<Transform>(true);

				AddSpriterenderers(gaugChilds);
			}
		}

	}

	private void AddSpriterenderers(Transform[] list)
	{
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i] == this.transform)
			{
				continue;
			}

			if (list[i].GetComponent<SpriteRenderer>() != null)
			{
				spriteRenderer.Add(list[i].GetComponent<SpriteRenderer>());
			}

			if (list[i].GetComponent<Canvas>() != null)
			{
				canvas.Add(list[i].GetComponent<Canvas>());
			}
		}
	}

	public void ResetLayerOrder ()
	{
		for (int i = 0; i < spriteRenderer.Count; i++)
		{
			// Example: an order of 13 after AddToLayerOrder(10) goes back to 3.
			spriteRenderer[i].sortingOrder = spriteRenderer[i].sortingOrder - newTempOrderInLayer;
		}

		for (int i = 0; i < canvas.Count; i++)
		{
			canvas[i].sortingOrder = canvas[i].sortingOrder - newTempOrderInLayer;
		}
	}

	public void AddToLayerOrder(int orderInLayer)
	{
		newTempOrderInLayer = orderInLayer;
		for (int i = 0; i < spriteRenderer.Count; i++)
		{
			spriteRenderer[i].sortingOrder = spriteRenderer[i].sortingOrder + orderInLayer ;
		}

		for (int i = 0; i < canvas.Count; i++)
		{
			canvas[i].sortingOrder = canvas[i].sortingOrder + orderInLayer;
		}
	}

	public  void FadeOutAllLayers(float duration = .5f)
	{
		for (int i = 0; i < spriteRenderer.Count; i++)
		{
			spriteRenderer[i].DOFade(0, duration);
		}

		for (int i = 0; i < material.Count; i++)
		{
			material[i].DOFade(0, duration);
		}

		for (int i = 0; i < canvas.Count; i++)
		{
			// Canvases are hidden at once rather than faded.
			canvas[i].gameObject.SetActive(false);
		}
	}

	public void FadeInAllLayers(float duration = .5f)
	{
		
		for (int i = 0; i < spriteRenderer.Count; i++)
		{
			// Completing any running tween first makes an unfinished fade-out jump to its end, so
			// it does not fight the new fade-in.
			spriteRenderer[i].DOKill(true);

			spriteRenderer[i].DOFade(1, duration);
		}

		for (int i = 0; i < material.Count; i++)
		{
			material[i].DOKill(true);

			material[i].DOFade(1, duration);
		}

		for (int i = 0; i < canvas.Count; i++)
		{
			canvas[i].gameObject.SetActive(true);
		}
	}
}
