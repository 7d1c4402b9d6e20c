/*
 * Displays one Easter event item: its character image, name, rarity stars, egg progress bar and
 * redeem button. Init binds the item and draws the fixed parts. UpdatePanel redraws progress and
 * the redeemed state from the player's egg count, and OnRedeemButtonClick grants the character,
 * marks the item redeemed, saves and refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class EasterEventPanel : MonoBehaviour
{
	public EasterItemConfig easterItemConfig;

	public Image gachaSprite;
	public Text gachaNameLabel;
	public GameObject[] starRatings;

	public RectTransform pointsForeground;
	public Text pointsLabel;

	public Text redeemedLabel;
	public Text redeemButtonLabel;
	public Button redeemButton;

	Button button;

	public void Init(EasterItemConfig easterItemConfig)
	{
		this.easterItemConfig = easterItemConfig;

		// SetParent keeps world scale by default, which can leave a cloned panel with a local
		// scale other than one, so the scale is reset here.
		GetComponent<RectTransform>().localScale = Vector3.one;

		gameObject.SetActive(true);

		GachaConfig gachaConfig = GachaCollection.gachaConfigs[easterItemConfig.gachaConfigId];
		gachaSprite.sprite = GameState.Instance.loadSprite(gachaConfig.textureUrl);
		gachaNameLabel.text = gachaConfig.name;
		// Stars whose index is below the rarity are shown; for example, rarity 3 shows the first
		// three and hides the rest.
		for (int i = 0; i < starRatings.Length; i++)
		{
			if (i < gachaConfig.rarity)
			{
				starRatings[i].SetActive(true);
			}
			else
			{
				starRatings[i].SetActive(false);
			}
		}

		UpdatePanel();

		UpdateLocale();
	}

	/// <summary>
	/// The egg count is not reduced here. Redemption is tracked in easter2017Redeems, which
	/// UpdatePanel checks to replace the button with the redeemed label.
	/// </summary>
	public void OnRedeemButtonClick()
	{
		GameState.Instance.ShowBannerAd(false);
		GameState.Instance.me.HireGacha(easterItemConfig.gachaConfigId);
		GameState.Instance.me.SetEaster2017Redeem(easterItemConfig.id);
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
		MenuManager.Instance.gachaResultMenu.ShowMenu(easterItemConfig.gachaConfigId, false, null, ConfirmMenuType.Event);
		MenuManager.Instance.gachaMenu.SelectGacha(easterItemConfig.gachaConfigId);
		UpdatePanel();
	}

	public void UpdatePanel()
	{
		// A redeemed item shows the label instead of the button. Otherwise the button stays
		// visible but is clickable only once the eggs reach the threshold.
		if (GameState.Instance.me.easter2017Redeems.ContainsKey(easterItemConfig.id))
		{
			redeemButton.gameObject.SetActive(false);
			redeemedLabel.gameObject.SetActive(true);
		}
		else
		{
			if (GameState.Instance.me.easterEgg2017Count >= easterItemConfig.pointsNeeded)
			{
				redeemButton.interactable = true;
			}
			else
			{
				redeemButton.interactable = false;
			}
			redeemButton.gameObject.SetActive(true);
			redeemedLabel.gameObject.SetActive(false);
		}

		// Remaining eggs are clamped at zero, and the bar's x-scale is the fraction earned. For
		// example, 30 eggs toward 50 leaves 20 and scales the bar to 0.6, while 80 eggs leaves 0
		// and a scale of 1.
		int pointsLeft = easterItemConfig.pointsNeeded - GameState.Instance.me.easterEgg2017Count;
		if (pointsLeft < 0)
			pointsLeft = 0;
		pointsLabel.text = string.Format(Language.Get("EVENT_ITEMS_TO_GO"), pointsLeft, Language.Get("EASTER_EGGS"));
		// The 1f forces float division; integer division would give 0 for any partial progress and
		// leave the bar at full scale.
		pointsForeground.localScale = new Vector3(1 - 1f * pointsLeft / easterItemConfig.pointsNeeded, 1, 1);
	}

	public void UpdateLocale()
	{
		gachaNameLabel.text = GachaCollection.gachaConfigs[easterItemConfig.gachaConfigId].name;
		redeemedLabel.text = "-" + Language.Get("REDEEMED") + "-";
		redeemButtonLabel.text = Language.Get("REDEEM");
	}
}
