/*
 * Plain holder for a vertical range given by a minimum and maximum Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraggablePanelInfo
{
	public float minY;
	public float maxY;

	public DraggablePanelInfo(float minY, float maxY)
	{
		this.minY = minY;
		this.maxY = maxY;
	}
}
