/*
 * Nine anchor spots on a three-by-three grid, read row by row from the upper left, 0 to 8.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ScreenPosition {
	UpperLeft,
	UpperMiddle,
	UpperRight,
	Left,
	Middle,
	Right,
	LowerLeft,
	LowerMiddle,
	LowerRight
}
