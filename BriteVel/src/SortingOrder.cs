/*
 * Internal two-value enum for ascending or descending sort order.
 */
using UnityEngine;

internal enum SortingOrder{
	ASCENDING,
	DESCENDING
}
