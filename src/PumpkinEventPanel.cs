/*
 * Shows one prize of the pumpkin event. Init fills in the staff member's picture, name and stars
 * from its gacha config, then UpdatePanel sets the redeem state and the progress bar from the
 * player's pumpkin count. Redeeming hires the staff member, records the prize as redeemed, saves
 * to the server, opens the gacha result and refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PumpkinEventPanel : MonoBehaviour {
	
	public PumpkinItemConfig pumpkinItemConfig;
	public Image gachaSprite;
	public Text gachaNameLabel;
	public GameObject[] starRatings;
	public RectTransform pointsForeground;
	public Text pointsLabel;
	public Text redeemedLabel, redeemButtonLabel;
	public Button redeemButton;
	
	public void Init (PumpkinItemConfig pumpkinItemConfig) {
		this.pumpkinItemConfig = pumpkinItemConfig;
		
		GetComponent<RectTransform>().localScale = Vector3.one;
		gameObject.SetActive(true);
		
		GachaConfig gachaConfig = GachaCollection.gachaConfigs[pumpkinItemConfig.gachaConfigId];
		gachaSprite.sprite = GameState.Instance.loadSprite(gachaConfig.textureUrl);
		gachaNameLabel.text = gachaConfig.name;
		
		// Shows as many stars as the rarity and hides the rest. With five stars and rarity 3,
		// stars 0 to 2 are shown.
		for (int i = 0; i < starRatings.Length; i++) {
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
		GameState.Instance.me.HireGacha(pumpkinItemConfig.gachaConfigId);
		GameState.Instance.me.SetPumpkin2016Redeem(pumpkinItemConfig.id);
		GameState.Instance.askedToOverwriteData = false;
		// The hire and the redeem are saved as IRREPLACEABLE data, which overwrites the server
		// save.
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);

		MenuManager.Instance.gachaResultMenu.ShowMenu(pumpkinItemConfig.gachaConfigId, false, null, ConfirmMenuType.Event);

		MenuManager.Instance.gachaMenu.SelectGacha(pumpkinItemConfig.gachaConfigId);
		UpdatePanel();
	}
	
	public void UpdatePanel () {
		// A redeemed prize swaps the button for the redeemed label. Otherwise the button shows,
		// but it can only be pressed once the pumpkin count reaches pointsNeeded.
		if (GameState.Instance.me.pumpkin2016Redeems.ContainsKey(pumpkinItemConfig.id)) {
			redeemButton.gameObject.SetActive(false);
			redeemedLabel.gameObject.SetActive(true);
		} else {
			if (GameState.Instance.me.pumpkin2016Count >= pumpkinItemConfig.pointsNeeded) {
				redeemButton.interactable = true;
			} else {
				redeemButton.interactable = false;
			}
			redeemButton.gameObject.SetActive(true);
			redeemedLabel.gameObject.SetActive(false);
		}
		
		// Pumpkins still missing, floored at 0. The bar's width is the share already collected:
		// with 30 needed and 12 held, 18 are to go and the scale is 1 - 18/30 = 0.4.
		int count = pumpkinItemConfig.pointsNeeded - GameState.Instance.me.pumpkin2016Count;
		if (count < 0) {
			count = 0;
		}
		
		pointsLabel.text = string.Format(Language.Get("EVENT_ITEMS_TO_GO"), count, Language.Get("PUMPKINS"));
		pointsForeground.localScale = new Vector3(1 - 1.0f * count / pumpkinItemConfig.pointsNeeded, 1f, 1f);
	}

	public void UpdateLocale () {
		gachaNameLabel.text = GachaCollection.gachaConfigs[pumpkinItemConfig.gachaConfigId].name;
		redeemedLabel.text = "-" + Language.Get("REDEEMED") + "-";
		redeemButtonLabel.text = Language.Get("REDEEM");
	}
}
