/*
 * Offers the reward for a watched video and hands it out on claim. ShowMenu stores the reward type
 * and the item id, whose meaning depends on the type: a powerup id, a gacha id, or unused.
 * OnClaimClick reads both back after hiding the menu.
 */
using UnityEngine.UI;
using UnityEngine;

public class VideoRewardMenu : Menu {
	public delegate void ClaimVideoAdGetGacha(int gachaId);
	public ClaimVideoAdGetGacha ClaimVideoAdGetGachaFunc;

	public Text titleLabel;
	public Text descriptionLabel;
	public Text claimButtonText;

	private VideoRewardType videoRewardType;
	private int itemId;

	public void ShowMenu(VideoRewardType videoRewardType, int itemId) {
		this.videoRewardType = videoRewardType;
		this.itemId = itemId;

		switch (videoRewardType) {
			case VideoRewardType.ContinuePowerupReward:
				titleLabel.text = Language.Get ("FREE_POWERUP");
				descriptionLabel.text = PowerupCollection.powerupConfigs[(PowerupConfigId)itemId].name;
				break;
			case VideoRewardType.GachaReward:
				titleLabel.text = Language.Get ("FREE_REGULAR_HIRE");
				descriptionLabel.text = Language.Get ("REGULAR_HIRE");
				break;
			case VideoRewardType.SamsungGachaReward:
				titleLabel.text = Language.Get ("FREE_STAFF");
				descriptionLabel.text = GachaCollection.gachaConfigs[(GachaConfigId)itemId].name;
				break;
			case VideoRewardType.OneEnergyPowerup:
				titleLabel.text = Language.Get ("FREE_ENERGY");
				descriptionLabel.text = "+1";
				break;
		}

		base.ShowMenu ();
	}

	public void OnClaimClick() {
		HideMenu ();

		// A continue reward goes to the match scene. Both gacha kinds go to the callback set from
		// outside, and nothing happens when it is unset. Free energy adds 1 and is saved as USER
		// data, which does not overwrite the server save.
		switch (videoRewardType) {
			case VideoRewardType.ContinuePowerupReward:
				GameState.Instance.match3Scene.ClaimVideoAdContinueGame (itemId);
				break;
			case VideoRewardType.GachaReward:
			case VideoRewardType.SamsungGachaReward:
				if (ClaimVideoAdGetGachaFunc != null) {
					ClaimVideoAdGetGachaFunc (itemId);
				}
				break;
			case VideoRewardType.OneEnergyPowerup:
				GameState.Instance.me.SetEnergy (GameState.Instance.me.energy + 1);
				GameState.Instance.SaveDataToServer (SaveDataType.USER, true);
				break;
		}
	}

	public override void UpdateLocale() {
		claimButtonText.text = Language.Get ("COLLECT");
	}
}
