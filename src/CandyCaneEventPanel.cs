/*
 * One redeemable row in the candy cane event menu. Init binds an item config, loads the
 * character's sprite, name and star rating, then calls UpdatePanel and UpdateLocale. UpdatePanel
 * chooses between a redeemed label and a redeem button and draws progress toward the point cost.
 * Redeeming grants the character, records the redemption, saves and shows the result menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CandyCaneEventPanel : MonoBehaviour {
	
	public CandyCaneItemConfig candyCaneItemConfig;
	public Image gachaSprite;
	public Text gachaNameLabel;
	public GameObject[] starRatings;
	public RectTransform pointsForeground;
	public Text pointsLabel;
	public Text redeemedLabel, redeemButtonLabel;
	public Button redeemButton;
	private Button button;
	
	public void Init (CandyCaneItemConfig candyCaneItemConfig) {
		this.candyCaneItemConfig = candyCaneItemConfig;
		
		// Scale is reset to one because the menu reparents clones with SetParent before Init, and
		// SetParent keeps world scale by default.
		GetComponent<RectTransform>().localScale = Vector3.one;
		gameObject.SetActive(true);
		
		GachaConfig gachaConfig = GachaCollection.gachaConfigs[candyCaneItemConfig.gachaConfigId];
		gachaSprite.sprite = GameState.Instance.loadSprite(gachaConfig.textureUrl);
		gachaNameLabel.text = gachaConfig.name;
		
		for (int i = 0; i < starRatings.Length; i++) {
			// The first rarity stars are shown: rarity 3 with five star objects shows indices 0 to
			// 2.
			if (i < gachaConfig.rarity) {
				starRatings[i].SetActive(true);
			} else {
				starRatings[i].SetActive(false);
			}
		}

		UpdatePanel();
		UpdateLocale();
	}

	public void OnRedeemButtonClick () {
		GameState.Instance.ShowBannerAd(false);
		GameState.Instance.me.HireGacha(candyCaneItemConfig.gachaConfigId);
		GameState.Instance.me.SetCandyCane2016Redeem(candyCaneItemConfig.id);
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);

		MenuManager.Instance.gachaResultMenu.ShowMenu(candyCaneItemConfig.gachaConfigId, false, null, ConfirmMenuType.Event);

		MenuManager.Instance.gachaMenu.SelectGacha(candyCaneItemConfig.gachaConfigId);
		UpdatePanel();
	}
	
	public void UpdatePanel () {
		if (GameState.Instance.me.candyCane2016Redeems.ContainsKey(candyCaneItemConfig.id)) {
			redeemButton.gameObject.SetActive(false);
			redeemedLabel.gameObject.SetActive(true);
		} else {
			if (GameState.Instance.me.candyCane2016Count >= candyCaneItemConfig.pointsNeeded) {
				redeemButton.interactable = true;
			} else {
				redeemButton.interactable = false;
			}
			redeemButton.gameObject.SetActive(true);
			redeemedLabel.gameObject.SetActive(false);
		}
		
		// The remaining count is clamped at zero, and the bar's x scale is the filled share.
		// Needing 250 with 100 collected leaves 150, giving 1 - 150/250 = 0.4; with 300 collected
		// the scale is 1.
		int count = candyCaneItemConfig.pointsNeeded - GameState.Instance.me.candyCane2016Count;
		if (count < 0) {
			count = 0;
		}
		
		pointsLabel.text = string.Format(Language.Get("EVENT_ITEMS_TO_GO"), count, Language.Get("CANDY_CANES"));
		pointsForeground.localScale = new Vector3(1 - 1.0f * count / candyCaneItemConfig.pointsNeeded, 1f, 1f);
	}

	public void UpdateLocale () {
		gachaNameLabel.text = GachaCollection.gachaConfigs[candyCaneItemConfig.gachaConfigId].name;
		redeemedLabel.text = "-" + Language.Get("REDEEMED") + "-";
		redeemButtonLabel.text = Language.Get("REDEEM");
	}
}
