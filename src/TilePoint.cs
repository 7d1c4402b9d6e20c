/*
 * Grid coordinate, compared by value and printed as "(x, y)"; TutorialConfig uses it as a
 * dictionary key.
 */
using UnityEngine;

public struct TilePoint
{
	#region Members
	public int x;
	public int y;
	#endregion

	public TilePoint (int px, int py)
	{
		this.x = px;
		this.y = py;
	}

	public override string ToString ()
	{
		return "(" + x + ", " + y + ")";
	}
}
