/*
 * AI difficulty levels; Invalid is -1, so Easy is the default 0.
 */
using System;

[Serializable]
public enum AiDifficulty
{
	Invalid = -1,
	Easy,
	Normal,
	Hard
}
