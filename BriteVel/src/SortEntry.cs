/*
 * Holds the filter type that menu_CardCollection.Sort reads when this entry is chosen; it defaults
 * to Invalid.
 */
using UnityEngine;

public class SortEntry : MonoBehaviour
{
	public FilterType type = FilterType.Invalid;
}
