/*
 * Shows one message dialog for purchase results and reward notices, choosing title and description
 * by ThanksEnum. The diamond count is used only in the purchase, rating and feedback cases; other
 * callers pass -1. The chosen kind is kept so that closing after a rating or feedback reward
 * clears the pending reward message setting.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ThanksMenu : Menu {
    private ThanksEnum thanksEnum;

	public Text titleLabel;
	public Text descriptionLabel;
	public Text nextButtonText;

    public void ShowMenu(ThanksEnum thanksEnum, int diamondsBought) {
        this.thanksEnum = thanksEnum;

		// An enum value not listed in the switch leaves the previous text in place.
		switch (thanksEnum) {
			case ThanksEnum.PurchaseDiamonds:
				titleLabel.text = Language.Get ("PURCHASE_SUCCESSFUL");
				// Purchases show the received amount first and the thank-you line second; rating
				// and feedback put the thanks first.
				descriptionLabel.text = string.Format (Language.Get ("RECEIVED_DIAMONDS_DESC"), GameUtil.FormatInteger(diamondsBought)) + "\n" + Language.Get ("THANK_YOU_SUPPORT");
				break;
			case ThanksEnum.GiveRatingDiamonds:
				titleLabel.text = Language.Get ("FREE_DIAMOND");
				descriptionLabel.text = Language.Get ("THANK_YOU_RATING") + "\n" + string.Format (Language.Get ("RECEIVED_DIAMONDS_DESC"), GameUtil.FormatInteger(diamondsBought));
				break;
			case ThanksEnum.GiveFeedbackDiamonds:
				titleLabel.text = Language.Get ("FREE_DIAMOND");
				descriptionLabel.text = Language.Get ("THANK_YOU_FEEDBACK") + "\n" + string.Format (Language.Get ("RECEIVED_DIAMONDS_DESC"), GameUtil.FormatInteger(diamondsBought));
				break;
			case ThanksEnum.RemoveAds:
				titleLabel.text = Language.Get ("PURCHASE_SUCCESSFUL");
				descriptionLabel.text = string.Format (Language.Get ("REMOVED_ADS"));
				break;
			case ThanksEnum.InsufficientDiamonds:
				titleLabel.text = Language.Get ("INSUFFICIENT_DIAMONDS");
				descriptionLabel.text = string.Format (Language.Get ("INSUFFICIENT_DIAMONDS_DESC"));
				break;
			case ThanksEnum.NoVideoReward:
				titleLabel.text = Language.Get ("NO_VIDEO_REWARD_TITLE");
				descriptionLabel.text = Language.Get ("NO_VIDEO_REWARD_DESC");
				break;
		}

		base.ShowMenu ();
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public override void CloseMenu() {
		if (!canClose)
			return;

		base.CloseMenu ();

        // This runs after the base close and only when canClose allowed closing; passing 0 resets
        // the rating reward message setting.
        if (thanksEnum == ThanksEnum.GiveRatingDiamonds || thanksEnum == ThanksEnum.GiveFeedbackDiamonds) {
            GameState.Instance.me.SetShowRewardMsgForRating(0);
        }
    }

	public void UpdateLocale() {
		nextButtonText.text = Language.Get ("NEXT");
	}
}
