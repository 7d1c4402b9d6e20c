/*
 * One reusable yes/no dialog for many confirmations. ShowMenu stores the confirm type and an item
 * id, fills the title and description for that type, then shows itself. OnYesClick later
 * dispatches on the stored type to a private action or a scene method, then closes or hides the
 * dialog. The item id is read per type as a gender, a day, or a zeny, powerup or character config
 * id. Purchase and unlock actions deduct diamonds, clear askedToOverwriteData and save as
 * IRREPLACEABLE.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ConfirmMenu : Menu {
	public delegate void OnPurchasePowerup (PowerupConfigId powerupConfigId);
	/// <summary>
	/// Optional hook called with the id after one of the four counted powerups is bought; energy
	/// purchases do not call it.
	/// </summary>
	public OnPurchasePowerup OnPurchasePowerupFunc;
	public Text titleLabel, descriptionLabel, yesButtonText, noButtonText;
	public Button noButton;

	private ConfirmMenuType confirmType;
	/// <summary>
	/// Only ShowMenu sets these two fields, and OnYesClick and HideMenu read them, so they always
	/// describe the most recent ShowMenu call.
	/// </summary>
	private int itemId;

	public void ShowMenu (ConfirmMenuType confirmType, int itemId, bool isPlayTween) {
		this.confirmType = confirmType;
		this.itemId = itemId;

		switch (confirmType) {
		case ConfirmMenuType.ConfirmCreation:
			string genderStr;
			// Any item id other than GameState.MALE is shown as female.
			if (itemId == GameState.MALE) {
				genderStr = Language.Get("MALE");
			} else {
				genderStr = Language.Get("FEMALE");
			}
			titleLabel.text = Language.Get("CREATE_CHARACTER");
			descriptionLabel.text = string.Format(Language.Get("CONFIRM_CREATE_CHARACTER_GENDER") + "?", genderStr);
			break;
		case ConfirmMenuType.ConfirmUnlockDay:
			titleLabel.text = Language.Get("UNLOCK_STAGES");
			descriptionLabel.text = string.Format(Language.Get("UNLOCK_STAGES_USING_DIAMOND"), GameState.UNLOCK_DAY_DIAMOND_COST);
			break;
		case ConfirmMenuType.ConfirmPurchaseZeny:
			titleLabel.text = Language.Get("PURCHASE_COINS");
			ZenyConfig zenyConfig = ZenyCollection.zenyConfigs[(ZenyConfigId)itemId];
			descriptionLabel.text = string.Format(Language.Get("BUY_CONFIRM"), zenyConfig.name, GameUtil.FormatInteger(zenyConfig.diamondCost), Language.Get("DIAMOND"));
			break;
		case ConfirmMenuType.ConfirmPurchasePowerup:
			titleLabel.text = Language.Get("PURCHASE_POWERUPS");
			PowerupConfig powerupConfig = PowerupCollection.powerupConfigs[(PowerupConfigId)itemId];
			descriptionLabel.text = string.Format(Language.Get("BUY_CONFIRM"), powerupConfig.name, GameUtil.FormatInteger(powerupConfig.diamondCost), Language.Get("DIAMOND"));
			break;
		case ConfirmMenuType.ConfirmSellGacha:
			// One copy is kept and the rest are priced by star. Owning 4 of a 3-star character
			// gives 3 extras worth 3 × 3 × SELL_GACHA_ZENY_PER_STAR_AMOUNT zeny. ConfirmSellGacha
			// repeats this formula, so the shown amount and the paid amount match.
			int extraGachaCount = GameState.Instance.me.GetGachaCount((GachaConfigId)itemId)-1;
			GachaConfig gachaConfig = GachaCollection.gachaConfigs[(GachaConfigId)itemId];
			int sellPrice = extraGachaCount * GameState.SELL_GACHA_ZENY_PER_STAR_AMOUNT * gachaConfig.rarity;
			titleLabel.text = Language.Get("DISMISS_STAFF");
			descriptionLabel.text = string.Format(Language.Get("DISMISS_CHARACTER_CONFIRM"), GameUtil.FormatInteger(extraGachaCount), gachaConfig.name, GameUtil.FormatInteger(sellPrice));
			break;
		case ConfirmMenuType.ConfirmRegularHire:
			titleLabel.text = Language.Get("REGULAR_HIRE");
			descriptionLabel.text = string.Format(Language.Get("REGULAR_HIRE_CONFIRM"), GameUtil.FormatInteger(GameState.REGULAR_HIRE_ZENY_COST));
			break;
		case ConfirmMenuType.ConfirmSpecialHire:
			titleLabel.text = Language.Get("SPECIAL_HIRE");
			descriptionLabel.text = string.Format(Language.Get("SPECIAL_HIRE_CONFIRM"), GameUtil.FormatInteger(GameState.SPECIAL_HIRE_DIAMOND_COST));
			break;
		case ConfirmMenuType.ConfirmShowVideoAdContinueGame:
			titleLabel.text = Language.Get("FREE_POWERUP");
			// Only FifteenSeconds gets the time text with 15; any other id gets the move text with
			// 5.
			if (itemId == (int)PowerupConfigId.FifteenSeconds) {
				descriptionLabel.text = string.Format(Language.Get("WATCH_VIDEO_AD_GET_TIME_POWERUP_DESC"), 15);
			} else {
				descriptionLabel.text = string.Format(Language.Get("WATCH_VIDEO_AD_GET_MOVE_POWERUP_DESC"), 5);
			}
			break;		
		case ConfirmMenuType.ConfirmFirstLoginShowVideoAdGetGacha:
			titleLabel.text = Language.Get("FREE_REGULAR_HIRE");
			descriptionLabel.text = Language.Get("WATCH_VIDEO_AD_GET_FREE_REGULAR_HIRE_DESC");
			break;
		case ConfirmMenuType.ConfirmNoResourceShowVideoAdGetGacha:
			titleLabel.text = Language.Get("FREE_REGULAR_HIRE");
			descriptionLabel.text = Language.Get("WATCH_VIDEO_AD_GET_EXTRA_REGULAR_HIRE_DESC");
			break;
		case ConfirmMenuType.ConfirmOverwriteServerData:
			titleLabel.text = Language.Get("DATA_TRANSFER");
			descriptionLabel.text = Language.Get("ARE_YOU_SURE_YOU_WANT_TO_OVERWRITE_SERVER_SAVE_DATA");
			break;
		case ConfirmMenuType.ConfirmOverwriteLocalData:
			titleLabel.text = Language.Get("DATA_TRANSFER");
			descriptionLabel.text = Language.Get("ARE_YOU_SURE_YOU_WANT_TO_OVERWRITE_LOCAL_SAVE_DATA");
			break;
		}

		base.ShowMenu();
	}

	public void OnYesClick () {
		switch (confirmType) {
		case ConfirmMenuType.ConfirmCreation:
			GameState.Instance.creationScene.ConfirmCreateCharacter();
			break;
		case ConfirmMenuType.ConfirmUnlockDay:
			ConfirmUnlockDay();
			CloseMenu();
			break;
		case ConfirmMenuType.ConfirmPurchaseZeny:
			ConfirmPurchaseZeny();
			CloseMenu();
			break;
		case ConfirmMenuType.ConfirmPurchasePowerup:
			ConfirmPurchasePowerup();
			CloseMenu();
			break;
		case ConfirmMenuType.ConfirmSellGacha:
			ConfirmSellGacha();
			HideMenu();
			break;
		// Both hire types share one path, and the scene receives the confirm type to tell them
		// apart. Here and in the video ad cases below, HideMenu runs before the scene call.
		case ConfirmMenuType.ConfirmRegularHire:
		case ConfirmMenuType.ConfirmSpecialHire:
			HideMenu();
			GameState.Instance.daysScene.HireGacha(confirmType);
			break;
		case ConfirmMenuType.ConfirmShowVideoAdContinueGame:
			HideMenu();
			GameState.Instance.match3Scene.ShowVideoAdToContinueGame();
			break;
		case ConfirmMenuType.ConfirmFirstLoginShowVideoAdGetGacha:
			HideMenu();
			GameState.Instance.daysScene.ShowFirstLoginVideoToGetGacha();
			break;
		case ConfirmMenuType.ConfirmNoResourceShowVideoAdGetGacha:
			HideMenu();
			GameState.Instance.daysScene.ShowNoResourceVideoToGetGacha();
			break;
		case ConfirmMenuType.ConfirmOverwriteServerData:
			ConfirmOverwriteServerData();
			CloseMenu();
			MenuManager.Instance.saveDataMenu.OnNoClick();
			break;
		case ConfirmMenuType.ConfirmOverwriteLocalData:
			ConfirmOverwriteLocalData();
			CloseMenu();
			MenuManager.Instance.saveDataMenu.OnNoClick();
			break;
		}
	}

	public void OnCloseClick () {
		CloseMenu();
	}

	/// <summary>
	/// The base hide runs first. Only for the video-ad-continue type, and only when ads are not
	/// removed and unlockedDay is at least 5, interstitials alternate: the flag flips on each such
	/// hide and an ad is shown when the flag was true. Starting from false, the first hide shows no
	/// ad and the second shows one.
	/// </summary>
	public override void HideMenu () {
		base.HideMenu();
		switch (confirmType) {
		case ConfirmMenuType.ConfirmShowVideoAdContinueGame:
			if (!GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5) {
				if (GameState.Instance.isShowInterstitialWhenGameEnds) {
					GameState.Instance.ShowInterstitialAd();
				}
				GameState.Instance.isShowInterstitialWhenGameEnds = !GameState.Instance.isShowInterstitialWhenGameEnds;
			}
			break;
		}
	}

	public void UpdateLocale () {
		yesButtonText.text = Language.Get("OK");
		noButtonText.text = Language.Get("CANCEL");
	}

	/// <summary>
	/// Spends the diamonds, then fills the day's road block list up to three entries with "pass".
	/// With one recorded help, two entries are added; with three or more, the loop does not run.
	/// Data is saved before daysScene is told about the unlock.
	/// </summary>
	private void ConfirmUnlockDay() {
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond - GameState.UNLOCK_DAY_DIAMOND_COST);
		List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData(itemId);
		int helpsLeft = 3;
		if (roadBlockDatum != null) {
			helpsLeft -= roadBlockDatum.Count;
		}
		for (int i = 0; i < helpsLeft; i ++) {
			GameState.Instance.me.SetRoadBlockData(itemId, "pass");
		}
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);

		GameState.Instance.daysScene.OnConfirmUnlockDay(itemId);
	}

	/// <summary>
	/// Swaps the config's diamond cost for its zeny value, then saves as irreplaceable data.
	/// </summary>
	private void ConfirmPurchaseZeny () {
		ZenyConfig zenyConfig = ZenyCollection.zenyConfigs[(ZenyConfigId)itemId];
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond - zenyConfig.diamondCost);
		GameState.Instance.me.SetZeny(GameState.Instance.me.zeny + zenyConfig.zenyValue);
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
	}

	private void ConfirmPurchasePowerup () {
		PowerupConfigId powerupConfigId = (PowerupConfigId)itemId;
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond - PowerupCollection.powerupConfigs[powerupConfigId].diamondCost);
		// The four counted powerups each gain one unit and trigger OnPurchasePowerupFunc;
		// FiveEnergies adds 5 to energy instead.
		if (powerupConfigId == PowerupConfigId.BentoBomb || powerupConfigId == PowerupConfigId.ThreePowerup || powerupConfigId == PowerupConfigId.FiveMoves || powerupConfigId == PowerupConfigId.FifteenSeconds) {
			int num = GameState.Instance.me.GetPowerup(powerupConfigId) + 1;
			GameState.Instance.me.SetPowerup(powerupConfigId, num);
			if (OnPurchasePowerupFunc != null) {
				OnPurchasePowerupFunc(powerupConfigId);
			}
		} else if (powerupConfigId == PowerupConfigId.FiveEnergies) {
			GameState.Instance.me.SetEnergy(GameState.Instance.me.energy + 5);
		}
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
	}

	/// <summary>
	/// Uses the same price formula as ShowMenu. The count must be read before SellExtraGachas
	/// reduces the holdings, otherwise the extras would be removed without payment. The method
	/// saves as USER data, then selects the character in the gacha menu.
	/// </summary>
	private void ConfirmSellGacha () {
		GachaConfigId gachaConfigId = (GachaConfigId)itemId;
		int extraGachaCount = GameState.Instance.me.GetGachaCount(gachaConfigId)-1;
		GachaConfig gachaConfig = GachaCollection.gachaConfigs[(GachaConfigId)itemId];
		int sellPrice = extraGachaCount * GameState.SELL_GACHA_ZENY_PER_STAR_AMOUNT * gachaConfig.rarity;
		GameState.Instance.me.SetZeny(GameState.Instance.me.zeny + sellPrice);
		GameState.Instance.me.SellExtraGachas(gachaConfigId);
		GameState.Instance.SaveDataToServer(SaveDataType.USER, true);

		MenuManager.Instance.gachaMenu.SelectGacha(gachaConfigId);
	}

	private void ConfirmOverwriteLocalData () {
		// Runs only when server data was fetched, treating both null and the literal string "null"
		// as none. The JSON replaces the local save, then the player and audio volumes are
		// reloaded and the dependent menus rebuilt. The result is saved back to the server,
		// listeners and locale are updated, and the fetched copy is cleared so it cannot be
		// applied twice.
		if (GameState.Instance.tempServerData != "null" && GameState.Instance.tempServerData != null) {
			SaveManager.LoadDataFromJson(GameState.Instance.localSaveId, GameState.Instance.tempServerData);
			GameState.Instance.me.LoadLocalData();
			AudioManager.Instance.SetBgmVolume(GameState.Instance.me.musicVolume);
			AudioManager.Instance.SetSfxVolume(GameState.Instance.me.soundVolume);

			MenuManager.Instance.settingsMenu.Init();
			MenuManager.Instance.gachaMenu.Init();
			MenuManager.Instance.upgradeMenu.Init();
			UpdateLocale();

			GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
			if (GameState.Instance.OnLoadServerDataFunc != null) {
				GameState.Instance.OnLoadServerDataFunc();
			}
			GameState.Instance.UpdateLocale ();
			GameState.Instance.tempServerData = null;
		}
	}

	private void ConfirmOverwriteServerData () {
		// Discards the fetched server copy, so the local data is what gets saved to the server.
		GameState.Instance.tempServerData = null;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, false);
	}
}
