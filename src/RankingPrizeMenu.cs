/*
 * Shows the ranking prize list. For the first three reward entries it picks a diamond or coin
 * icon, with the largest art going to the first entry. It then writes "x" plus the formatted
 * amount under every entry. Init expects at least three rewards and a label slot for each entry,
 * and a null list returns before base Init runs.
 */
using Mathos.Parser;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using Facebook;
using SimpleJSON;

public class RankingPrizeMenu : Menu {
	public Text menuLabel;
	public Text descriptionLabel;
	public Image[] rewardIcons;
	public Text[] rewardAmountLabels;

	public void Init(List<RankingRewardData> rankingRewardDatas) {
		if (rankingRewardDatas == null) {
			return;
		}

		int len = rankingRewardDatas.Count;

		// Types other than "diam" or "coin" leave the icon as it was set in the scene. The art
		// suffix steps down 3, 2, 1 from the first reward to the third.
		if (rankingRewardDatas [0].type == "diam") {
			rewardIcons [0].sprite = GameState.Instance.loadSprite ("Materials/Icons/ico_diamond3_300");
		} else if (rankingRewardDatas [0].type == "coin") {
			rewardIcons [0].sprite = GameState.Instance.loadSprite ("Materials/Icons/ico_silver_coin3_256");
		}

		if (rankingRewardDatas [1].type == "diam") {
			rewardIcons [1].sprite = GameState.Instance.loadSprite ("Materials/Icons/ico_diamond2_300");
		} else if (rankingRewardDatas [1].type == "coin") {
			rewardIcons [1].sprite = GameState.Instance.loadSprite ("Materials/Icons/ico_silver_coin2_256");
		}

		if (rankingRewardDatas [2].type == "diam") {
			rewardIcons [2].sprite = GameState.Instance.loadSprite ("Materials/Icons/ico_diamond1_300");
		} else if (rankingRewardDatas [2].type == "coin") {
			rewardIcons [2].sprite = GameState.Instance.loadSprite ("Materials/Icons/ico_silver_coin1_256");
		}

		// Amounts go through GameUtil.FormatInteger and get an "x" prefix, so an amount of 5
		// displays as "x" followed by its formatted digits.
		for (int i = 0; i < rankingRewardDatas.Count; i++) {
			rewardAmountLabels [i].text = "x" + GameUtil.FormatInteger(rankingRewardDatas [i].amount);
		}

		base.Init ();
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public void UpdateLocale() {
		menuLabel.text = Language.Get ("PRIZES");
		descriptionLabel.text = Language.Get ("RANKING_PRIZE_DESCRIPTION");
	}
}
