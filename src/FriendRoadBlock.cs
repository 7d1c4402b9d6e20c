using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gate before every tenth stage (scene object "FriendRoadBlock" + friendRoadBlockId, tag
/// "FriendRoadBlock"; boxCollider is its own collider). It shows the friends who helped and opens
/// after three helps; it can be tapped once the player reaches it.
/// </summary>
public class FriendRoadBlock : MonoBehaviour
{
	public int friendRoadBlockId;

	public BoxCollider boxCollider;
	public SpriteRenderer[] friendSprites;

	public void Init(int unlockedDay)
	{
		List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData(friendRoadBlockId);

		boxCollider.enabled = friendRoadBlockId <= unlockedDay;
		boxCollider.gameObject.SetActive(roadBlockDatum == null || roadBlockDatum.Count < 3);

		UpdateFriendSprites();
	}

	// a help bought with diamonds ("pass") keeps the blank picture
	public void UpdateFriendSprites()
	{
		List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData(friendRoadBlockId);
		for (int i = 0; i < friendSprites.Length; i++)
		{
			if (roadBlockDatum != null && i < roadBlockDatum.Count)
			{
				friendSprites[i].gameObject.SetActive(true);
				if (roadBlockDatum[i] != GameState.FRIEND_ROAD_BLOCK_FAKE_DATA)
				{
					GameState.Instance.daysScene.LoadFriendRoadBlockPicture(friendSprites[i], roadBlockDatum[i]);
				}
			}
			else
			{
				friendSprites[i].gameObject.SetActive(false);
			}
		}
	}
}
