/*
 * Shows one outfit: Equip records the id, then loads the sprite named by that id's GachaCollection
 * textureUrl into outfitSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarSprite : MonoBehaviour {
	public GachaConfigId gachaConfigId;
	public Image outfitSprite;

	void Start() {

	}

	public void Equip(GachaConfigId gachaConfigId) {
		// The id is stored before the lookup, so it changes even if the lookup or the load fails.
		this.gachaConfigId = gachaConfigId;
		outfitSprite.sprite = GameState.Instance.loadSprite(GachaCollection.gachaConfigs[gachaConfigId].textureUrl);
	}
}
