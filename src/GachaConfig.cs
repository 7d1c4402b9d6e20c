/*
 * Holds one character's sprite name, optional screen offset, rarity, bonuses and whether hires can
 * roll it. The constructor leaves xPos and yPos at 0. The name property passes the stored key to
 * Language.Get on every read, and textureUrl joins the gachas materials folder and the sprite
 * name.
 */
using UnityEngine;

public class GachaConfig {
    private string _name;
    public string spriteName;
    public float xPos;
    public float yPos;
    public int rarity;
    public int moveBonus;
    public float zenyBonus;
    public int timeBonus;
    public bool canGacha;

    public GachaConfig(string name, string spriteName, int rarity, int moveBonus, float zenyBonus, int timeBonus, bool canGacha) {
        _name = name;
        this.spriteName = spriteName;
        this.rarity = rarity;
		this.moveBonus = moveBonus;
		this.zenyBonus = zenyBonus;
		this.timeBonus = timeBonus;
        this.canGacha = canGacha;
    }

    public string name {
        get { return Language.Get(_name); }
    }

    public string textureUrl {
        get { return "Materials/gachas/" + spriteName; }
    }
}
