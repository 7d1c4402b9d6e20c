/*
 * Prompts shown after purchases, ad removal, rewards or a shortfall of diamonds, numbered 0 to 5.
 */
using UnityEngine;

public enum ThanksEnum {
    PurchaseDiamonds,
    RemoveAds,
    InsufficientDiamonds,
    NoVideoReward,
    GiveRatingDiamonds,
    GiveFeedbackDiamonds
}
