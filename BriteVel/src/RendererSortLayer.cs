/*
 * Copies the SortingLayer value into the attached renderer's sorting order on Awake, including in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererSortLayer : MonoBehaviour
{
	public int SortingLayer;

	void Awake()
	{
		Renderer rend = this.gameObject.GetComponent<Renderer>();
		rend.sortingOrder = SortingLayer;
	}
}
