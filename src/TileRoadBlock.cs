using UnityEngine;

/// <summary>
/// The block before a stage that needs a food tile (scene object "TileRoadBlock" + tileRoadBlockId, tag
/// "TileRoadBlock"). It stands until that tile is unlocked, and can be tapped once the player reaches it.
/// </summary>
public class TileRoadBlock : MonoBehaviour
{
	public int tileRoadBlockId;

	public SpriteRenderer tileSprite;

	public void Setup(int unlockedDay)
	{
		TileConfigId requiredTileConfigId = DayCollection.dayConfigs[tileRoadBlockId].requiredTileConfigId;

		tileSprite.sprite = TileCollection.tileConfigs[requiredTileConfigId].sprite;
		GetComponent<BoxCollider>().enabled = tileRoadBlockId <= unlockedDay;
		gameObject.SetActive(GameState.Instance.me.GetTileLevel(requiredTileConfigId) < 1);
	}
}
