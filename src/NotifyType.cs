/*
 * Notices shown during play. Values start at 1, so zero has no name.
 */
using UnityEngine;

public enum NotifyType
{
	Reshuffle = 1,
	NoMovesLeft,
	TimesUp,
    ClosingTime
}
