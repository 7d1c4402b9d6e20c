/*
 * The friends ranking. Init lays out one panel per id in the player's sorted ranking and reuses
 * panels from earlier calls. ShowMenu writes the countdown to the event's end; for a player with
 * no portal id it shows the connect message instead. Opening the menu marks the ranking as seen,
 * both for this session and on the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingMenu : Menu {
	public Text menuLabel;
	public Text countdownLabel;
	public Text statusLabel;
	public Text prizeButtonText;
	public GameObject scrollPanel;
	public GameObject rankingPanelPrefab;

	private List<RankingPanel> rankingPanels;

	public override void Init() {
		// base.Init and the list creation run only on the first call. Later calls just refresh the
		// panels.
		if (rankingPanels == null) {
			base.Init ();
			rankingPanels = new List<RankingPanel> ();
		}

		List<string> rankingSorted = GameState.Instance.me.rankingSorted;

		for (int i = 0; i < rankingSorted.Count; i++) {
			// A panel is added only when the list has run out. The first one is the prefab object
			// itself, and later ones are copies placed under the scroll panel.
			if (i == rankingPanels.Count) {
				if (i == 0) {
					rankingPanels.Add (rankingPanelPrefab.GetComponent<RankingPanel> ());
				} else {
					GameObject obj = Object.Instantiate (rankingPanelPrefab);
					obj.transform.SetParent (scrollPanel.transform);
					rankingPanels.Add (obj.GetComponent<RankingPanel> ());
				}
			}

			rankingPanels [i].gameObject.SetActive (true);
			rankingPanels [i].Init (rankingSorted [i], i + 1);
		}

		// Hides leftover panels when the ranking got shorter: 5 panels for 3 ids hides panels 3
		// and 4.
		for (int i = rankingSorted.Count; i < rankingPanels.Count; i++) {
			rankingPanels [i].gameObject.SetActive (false);
		}

		statusLabel.gameObject.SetActive (false);
	}

	public override void ShowMenu() {
		if (GameState.Instance.tempRankingTimeLeft >= 0) {
			countdownLabel.text = string.Format (Language.Get ("TIME_LEFT"), GameUtil.GetTimeLeft (GameState.Instance.tempRankingTimeLeft));
		} else {
			countdownLabel.text = Language.Get ("EVENT_ENDED");
		}

		if (GameState.Instance.me.portalId == null) {
			DisplayRankingStatus ();
		}

		GameState.Instance.hasShownRankingThisSession = true;
		GameState.Instance.me.SetHasOpenRankingMenu (true);

		base.ShowMenu ();
	}

	// Error callback of GameState.InitRanking: no Facebook login, or the score server is not reachable
	public void DisplayRankingStatus() {
		if (GameState.Instance.me.portalId == null) {
			statusLabel.text = Language.Get ("CONNECT_TO_SEE_FRIENDS_RANKING");
		} else {
			statusLabel.text = Language.Get ("CONNECTION_TIMEOUT_MSG");
		}
		statusLabel.gameObject.SetActive (true);
	}

	public void OnPrizeClick() {
		MenuManager.Instance.rankingPrizeMenu.ShowMenu ();
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public override void UpdateLocale() {
		menuLabel.text = Language.Get ("RANKING");
		prizeButtonText.text = Language.Get ("PRIZES");
	}
}
