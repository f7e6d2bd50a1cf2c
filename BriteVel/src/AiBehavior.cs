/*
 * AI play styles; Invalid is -1, so Defensive is the default 0.
 */
using System;

[Serializable]
public enum AiBehavior
{
	Invalid = -1,
	Defensive,
	Normal,
	Offensive
}
