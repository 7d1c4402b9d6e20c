using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// A stage on the days map (scene object "DaySprite" + dayId, tag "DayButton"). Its collider, and so a
/// tap, is on while the stage can be played: reached, and not behind an uncleared road block. A played
/// stage shows its stars.
/// </summary>
public class DaySprite : MonoBehaviour
{
	public int dayId;

	public Text dayLabel;
	public SpriteRenderer[] stars;

	public void InitDaySprite(int unlockedDay)
	{
		bool isPlayable = dayId <= unlockedDay && !IsBlocked();

		GetComponent<BoxCollider>().enabled = isPlayable;
		GetComponent<SpriteRenderer>().color = isPlayable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
		dayLabel.text = (dayId + 1).ToString();

		int starRating = DayCollection.GetDayStarRating(dayId, GameState.Instance.me.GetDayScore(dayId));
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(dayId < unlockedDay);
			stars[i].sprite = GameState.Instance.loadSprite(i < starRating ? "Materials/Days/star_1" : "Materials/Days/star_0");
		}
	}

	// the same road blocks DaysScene puts the avatar at
	private bool IsBlocked()
	{
		DayConfig dayConfig = DayCollection.dayConfigs[dayId];
		if (dayConfig.requiredTileConfigId != TileConfigId.Empty && GameState.Instance.me.GetTileLevel(dayConfig.requiredTileConfigId) < 1)
		{
			return true;
		}

		List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData(dayId);
		return dayId != 0 && dayId != 100 && dayId != 200 && dayId % 10 == 0 && (roadBlockDatum == null || roadBlockDatum.Count < 3);
	}
}
