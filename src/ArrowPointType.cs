/// <summary>
/// Where a tutorial arrow points: nowhere, at a board tile, or at a Transform.
/// </summary>
public enum ArrowPointType
{
	NoShow,
	PointTile,
	PointTransform
}
