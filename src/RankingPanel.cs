/*
 * Fills one row of the ranking list for a player id: score, rank number, name, avatar, a medal for
 * the top three and a star for the local player. Data comes from the saved entry in
 * GameState.Instance.me.rankingDatas, so Init needs that key to be present. NPC rows use the
 * config name and a local sprite. Other players' rows use the saved name and picture, and their
 * scores are masked and greyed out when the ranking data is over a day old.
 */
using Mathos.Parser;
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using Facebook;
using SimpleJSON;

public class RankingPanel : MonoBehaviour {
	private int index;
	public string fbid;
	public int score;
    public int ranking;

	public Text playerNameLabel;
	public RawImage iconSprite;
	public Image medalSprite;
	public Text rankingLabel;
	public GameObject starSprite;
	public Text scoreLabel;

	public void Init(string fbid, int ranking) {
		this.fbid = fbid;
        this.ranking = ranking;

        // Forces unit scale on the row, whatever it was instantiated or parented under.
        GetComponent<RectTransform>().localScale = UnityEngine.Vector3.one;

		RankingData savedRankingData = GameState.Instance.me.rankingDatas[fbid];

		score = savedRankingData.score;

        scoreLabel.text = score.ToString();
        rankingLabel.text = ranking.ToString();

		// Default colors are reapplied on every Init, so a reused panel loses the grey stale
		// styling applied further down.
		playerNameLabel.color = new Color32(50, 50, 50, 255);
		rankingLabel.color = new Color32(50, 50, 50, 255);
		scoreLabel.color = new Color32(17, 163, 183, 255);

        if (NpcCollection.npcConfigs.ContainsKey(fbid)) {
            NpcConfig npcConfig = NpcCollection.npcConfigs[fbid];

            playerNameLabel.text = npcConfig.name;
            GameState.Instance.loadTexture(iconSprite, npcConfig.spriteName, true);
            starSprite.SetActive(false);
        } else {
            if (savedRankingData.name != null) {
                playerNameLabel.text = savedRankingData.name;
            } else if (fbid == GameState.Instance.me.rankingPortalId) {
                playerNameLabel.text = Language.Get("ME");
            }

            if (savedRankingData.pictureURL != null) {
                // The placeholder is applied first and the remote picture at pictureURL is
                // requested after it; if the remote load never replaces it, the placeholder stays.
                GameState.Instance.loadTexture(iconSprite, "Materials/Panels/fbimage", true);
                GameState.Instance.loadTexture(iconSprite, savedRankingData.pictureURL, false);
            } else {
                GameState.Instance.loadTexture(iconSprite, "Materials/Panels/fbimage", true);
            }

            if (fbid == GameState.Instance.me.rankingPortalId) {
                starSprite.SetActive(true);
            } else {
                starSprite.SetActive(false);

                // Age of the last ranking fetch in seconds. 86400 is one day, so data received
                // 90000 seconds ago shows "??" in grey for every row except the local player's.
                int diffSeconds = GameUtil.CurrentTimestamp() - GameState.Instance.me.rankingReceivedTime;

                if (diffSeconds > 86400) {
                    scoreLabel.text = "??";

                    playerNameLabel.color = new Color32(175, 175, 175, 255);
                    rankingLabel.color = new Color32(175, 175, 175, 255);
                    scoreLabel.color = new Color32(175, 175, 175, 255);
                }
            }
        }

        // Ranks 1 to 3 get gold, silver and bronze medals; any other rank, including 0 or
        // negatives, hides the medal.
        switch (ranking) {
            case 1:
                medalSprite.gameObject.SetActive(true);
                medalSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ranking_gold");
                break;
            case 2:
                medalSprite.gameObject.SetActive(true);
                medalSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ranking_silver");
                break;
            case 3:
                medalSprite.gameObject.SetActive(true);
                medalSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ranking_bronze");
                break;
            default:
                medalSprite.gameObject.SetActive(false);
                break;
        }

        // Names the GameObject "RankingPanel" followed by the id, so each row carries its player's
        // id in the hierarchy.
        name = "RankingPanel" + fbid;
    }
}
