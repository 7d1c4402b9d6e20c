/*
 * Describes one outfit with separate male and female name keys, sprite names and hide-hair flags,
 * plus a zeny cost, a diamond cost, and move, time and zeny bonuses. The two name properties pass
 * their stored keys to Language.Get on every read instead of storing translated text.
 */
using UnityEngine;

public class OutfitConfig {
    private string _maleName;
    private string _femaleName;
    public string maleSpriteName;
    public string femaleSpriteName;
    public bool maleHideHair;
    public bool femaleHideHair;
    public int zenyCost;
    public int diamondCost;
    public int moveBonus;
    public int timeBonus;
    public float zenyBonus;

    /// <summary>
    /// Unlike GachaConfig's constructor, this one takes timeBonus before zenyBonus, so the argument
    /// order must be checked when copying bonus values between the two.
    /// </summary>
    public OutfitConfig(string maleName, string femaleName, string maleSpriteName, string femaleSpriteName, bool maleHideHair, bool femaleHideHair, int zenyCost, int diamondCost, int moveBonus, int timeBonus, float zenyBonus) {
        _maleName = maleName;
        _femaleName = femaleName;
        this.maleSpriteName = maleSpriteName;
        this.femaleSpriteName = femaleSpriteName;
        this.maleHideHair = maleHideHair;
        this.femaleHideHair = femaleHideHair;
        this.zenyCost = zenyCost;
        this.diamondCost = diamondCost;
		this.moveBonus = moveBonus;
		this.timeBonus = timeBonus;
		this.zenyBonus = zenyBonus;
    }

    public string maleName {
        get { return Language.Get(_maleName); }
    }

    public string femaleName {
        get { return Language.Get(_femaleName); }
    }
}
