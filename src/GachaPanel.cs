/*
 * One tile in GachaMenu's grid for a single gacha id. Init caches the Button, sets the icon and
 * rarity stars, and then calls UpdatePanel. UpdatePanel repaints the tile from the player's owned
 * count and GachaMenu's current selection. A click forwards the id to GachaMenu.SelectGacha.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaPanel : MonoBehaviour {
	public GachaConfigId gachaConfigId;

	private Button button;

	// UI
	public Image iconSprite;
	public Text countLabel;
	public GameObject tickIcon;
	public GameObject[] stars;

	/// <summary>
	/// Init must run before UpdatePanel, because button is only fetched here.
	/// </summary>
	public void Init(GachaConfigId gachaConfigId)
	{
		this.gachaConfigId = gachaConfigId;
		button = this.GetComponent<Button>();
		this.transform.GetComponent<RectTransform>().localScale = Vector3.one;
		this.gameObject.SetActive(true);

		GachaConfig gachaConfig = GachaCollection.gachaConfigs[gachaConfigId];
		iconSprite.sprite = GameState.Instance.loadSprite(gachaConfig.textureUrl);

		for(int i = 1; i <= 5; i ++)
		{
			if(i <= gachaConfig.rarity)
			{
				stars[i - 1].SetActive(true);
			}
			else
			{
				stars[i - 1].SetActive(false);
			}
		}

		this.UpdatePanel();
	}

	public void OnGachaPanelClick()
	{
		MenuManager.Instance.gachaMenu.SelectGacha(gachaConfigId);
	}

	public void UpdatePanel()
	{
		int count = GameState.Instance.me.GetGachaCount(gachaConfigId);

		// An owned tile becomes clickable, with a distinct base when selected, a tick when
		// equipped and a count only above 1. An unowned tile is darkened and disabled, which is
		// why re-enabling restores the white icon color.
		if(count > 0)
		{
			if(!button.IsInteractable())
			{
				button.interactable = true;
				iconSprite.color = Color.white;
			}

			if(MenuManager.Instance.gachaMenu.currentSelectedGacha == gachaConfigId)
			{
				this.GetComponent<Image>().sprite = GameState.Instance.loadSprite("Materials/Panels/uniform_base2");
			}
			else
			{
				this.GetComponent<Image>().sprite = GameState.Instance.loadSprite("Materials/Panels/uniform_base1");
			}

			if(GameState.Instance.me.EquippedGacha(gachaConfigId))
			{
				tickIcon.SetActive(true);
			}
			else
			{
				tickIcon.SetActive(false);
			}

			if(count > 1)
			{
				countLabel.text = count.ToString();
				countLabel.gameObject.SetActive(true);
			}
			else
			{
				countLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			this.GetComponent<Image>().sprite = GameState.Instance.loadSprite("Materials/Panels/uniform_base3");
			iconSprite.color = Color.black;
			button.interactable = false;
			tickIcon.SetActive(false);
			countLabel.gameObject.SetActive(false);
		}
	}
}
