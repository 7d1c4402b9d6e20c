// What only the game's scene holds and no type says, stated in plain lines with blank art: array lengths
// the code indexes, layer masks, the board's geometry, the customers' named children, and the map's
// stage sprites, road blocks and signboards that DaysScene finds by name and tag.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	static class SceneObjects
	{
		static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>
		{
			{ "CustomerManager.customerGameObjects", 3 }, { "CustomerManager.customerPositions", 4 },
			{ "Match3Scene.starEffectPrefabs", 1 }, { "Match3Scene.powerupIcons", 3 },
			{ "DaySprite.stars", 3 }, { "FriendRoadBlock.friendSprites", 3 },
			{ "GachaMenu.stars", 5 }, { "GachaPanel.stars", 5 }, { "GachaResultMenu.starRatings", 5 },
			{ "CandyCaneEventPanel.starRatings", 3 }, { "EasterEventPanel.starRatings", 3 }, { "PumpkinEventPanel.starRatings", 3 },
			{ "RankingPrizeMenu.rewardIcons", 3 }, { "RankingPrizeMenu.rewardAmountLabels", 3 }, { "WinMenu.stars", 3 },
			{ "PurchaseZenyMenu.zenyAmountLabels", 3 }, { "PurchaseZenyMenu.diamondCostLabels", 3 },
			{ "PurchaseDiamondMenu.diamondAmountLabels", 5 }, { "PurchaseDiamondMenu.priceLabels", 5 },
			{ "UnlockDayMenu.sprites", 3 },
		};

		// before Fill: what sits on the same object in the scene, and the array lengths
		public static void Prepare(List<GameObject> roots)
		{
			foreach (var length in ArrayLengths) Engine.ArrayLengths[length.Key] = length.Value;
			Find<Match3Scene>(roots).gameObject.AddComponent<CustomerManager>();
		}

		// after Fill, before the roots become active
		public static void Place(List<GameObject> roots)
		{
			Match3Scene match3 = Find<Match3Scene>(roots);
			DaysScene days = Find<DaysScene>(roots);
			MenuManager menus = Find<MenuManager>(roots);
			match3.matchItemLayerMask = -1;
			match3.grid.transform.localPosition = new Vector3(-2.5f, 2.5f, 0);
			match3.grid.transform.localScale = Vector3.one / 116f;
			foreach (Component icon in match3.powerupIcons) icon.transform.SetParent(Child(match3.uiPanel.transform, icon.name + "Holder"), false);
			foreach (Transform holder in match3.customerManager.customerGameObjects)
			{
				Child(holder, "CustomerTransform").gameObject.AddComponent<SpriteRenderer>();
				Transform bubble = Child(holder, "Bubble");
				bubble.gameObject.AddComponent<SpriteRenderer>();
				Child(bubble, "ItemTransform").gameObject.AddComponent<SpriteRenderer>();
			}
			// clips that play when their object is activated and call a method at their end (no Play call names them)
			match3.goalManager.briefingPanel.AddComponent<ClipOnEnable>().method = "OnHideTweenCompleted";
			match3.notifyPanel.gameObject.AddComponent<ClipOnEnable>().method = "OnNotifyHideTweenCompleted";
			menus.gameOverMenu.gameObject.AddComponent<ClipOnEnable>().method = "OnShowTweenCompleted";
			menus.errorMenu.gameObject.AddComponent<ClipOnEnable>().method = "OnShowTweenCompleted";
			PlaceMap(days);
			// each scene has its own resource bar (the filling linked Match3Scene's to the map's)
			match3.resourcePanel = Child(match3.transform, "resourcePanel").gameObject.AddComponent<ResourcePanel>();
			Engine.Fill(match3.resourcePanel.gameObject);
			// the game-over menu's powerup count sits on its badge
			menus.gameOverMenu.powerupAmountLabel.transform.SetParent(menus.gameOverMenu.amountBg.transform, false);
			// what the tutorials point their arrow at, found by name
			match3.goalManager.gameObject.name = "GameGoal";
			days.upgradeButton.name = "UpgradeButtonNav";
			days.outfitButton.name = "OutfitButtonNav";
			menus.confirmUpgradeMenu.upgradeButton.name = "ConfirmUpgradeButton";
			menus.gachaMenu.regularHireButton.name = "RegularHireButton";
			// the stage sheet's powerup buttons carry their powerup
			menus.dayMenu.bombPowerupButton.powerupConfigId = PowerupConfigId.BentoBomb;
			menus.dayMenu.threePowerupButton.powerupConfigId = PowerupConfigId.ThreePowerup;
			// the settings menu: its sliders and checkbox call its handlers, its and the language menu's
			// language buttons carry their language
			SettingsMenu settings = menus.settingsMenu;
			settings.musicSlider.onValueChanged.AddListener(v => settings.OnMusicValueChanged());
			settings.soundSlider.onValueChanged.AddListener(v => settings.OnSoundValueChanged());
			settings.notificationsCheckbox.onValueChanged.AddListener(v => settings.OnCheckboxClicked());
			settings.JALocaleButton.localeConfigId = LocaleConfigId.Japanese;
			settings.TWLocaleButton.localeConfigId = LocaleConfigId.ChineseTraditional;
			settings.CNLocaleButton.localeConfigId = LocaleConfigId.ChineseSimplified;
			settings.ESLocaleButton.localeConfigId = LocaleConfigId.Spanish;
			settings.IDLocaleButton.localeConfigId = LocaleConfigId.Indonesian;
			foreach (LocaleConfigId id in System.Enum.GetValues(typeof(LocaleConfigId)))
				Child(menus.languageMenu.transform, id + "LanguageButton").gameObject.AddComponent<LanguageButton>().localeConfigId = id;
			// the friends menu's search box filters as it is typed in
			FriendsMenu friends = menus.friendsMenu;
			friends.searchFriendInput.onValueChanged.AddListener(v => friends.OnSearchFriendTextChanged());
		}

		// Three areas of 100 stages, each a draggable panel of four parts; stages zigzag upwards.
		static void PlaceMap(DaysScene days)
		{
			days.draggableLayerMask = -1;
			days.draggablePanelTransforms = new Transform[3];
			Transform[][] parts = new Transform[3][], holders = new Transform[3][];
			for (int area = 0; area < 3; area++)
			{
				Transform panel = Child(days.scenePanel.transform, "Area" + area);
				panel.gameObject.AddComponent<BoxCollider>().size = new Vector3(6, 24, 1);
				days.draggablePanelTransforms[area] = panel;
				parts[area] = new Transform[4];
				holders[area] = new Transform[4];
				for (int part = 0; part < 4; part++)
				{
					parts[area][part] = Child(panel, "MapPanel" + part, 0, part * 6 - 9);
					holders[area][part] = Child(panel, "ObjectHolder" + part, 0, part * 6 - 9);
				}
			}
			days.map1Panels = parts[0]; days.map2Panels = parts[1]; days.map3Panels = parts[2];
			days.map1ObjectHolders = holders[0]; days.map2ObjectHolders = holders[1]; days.map3ObjectHolders = holders[2];

			for (int i = 0; i < GameState.DAY_COUNT; i++)
			{
				Transform holder = holders[i / 100][i % 100 / 25];
				float y = (i % 25) * 0.22f - 2.7f;
				MapObject<DaySprite>(holder, "DaySprite" + i, "DayButton", i % 2 == 0 ? -1.2f : 1.2f, y).dayId = i;
				if (i % 10 == 9)
				{
					MapObject<TileRoadBlock>(holder, "TileRoadBlock" + i, "TileRoadBlock", 0, y).tileRoadBlockId = i;
				}
				if (i % 10 == 0 && i % 100 != 0)
				{
					FriendRoadBlock block = MapObject<FriendRoadBlock>(holder, "FriendRoadBlock" + i, "FriendRoadBlock", 0, y - 0.1f);
					block.friendRoadBlockId = i;
					block.boxCollider = block.GetComponent<BoxCollider>();
				}
			}
			for (int n = 1; n <= 4; n++)
			{
				// 1: area 0 to the beach, 2: back to town, 3: to winter, 4: back to the beach
				Transform holder = holders[n / 2][n % 2 == 1 ? 3 : 0];
				MapObject<Signboard>(holder, "Signboard" + n, "Signboard", 2.5f, n % 2 == 1 ? 2.7f : -2.7f).index = n - 1;
			}
		}

		static T MapObject<T>(Transform holder, string name, string tag, float x, float y) where T : Component
		{
			Transform t = Child(holder, name, x, y);
			t.gameObject.tag = tag;
			t.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 1);
			t.gameObject.AddComponent<SpriteRenderer>();
			Child(t, "Placeholder");
			T component = t.gameObject.AddComponent<T>();
			Engine.Fill(t.gameObject);
			return component;
		}

		static Transform Child(Transform parent, string name, float x = 0, float y = 0)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent, false);
			child.transform.localPosition = new Vector3(x, y, 0);
			return child.transform;
		}

		static T Find<T>(List<GameObject> roots) where T : Component
		{
			return roots.SelectMany(r => r.GetComponents<T>()).First();
		}
	}

	// An Animator's default clip: it plays when its object is activated and its last frame calls method
	// (on the object or, as for the goal briefing, on the object holding the panel), unless the object
	// is hidden before that.
	class ClipOnEnable : MonoBehaviour
	{
		public string method;

		void OnEnable() { Invoke("End", Animator.clipLength); }
		void OnDisable() { CancelInvoke("End"); }
		void End() { SendMessageUpwards(method, null, SendMessageOptions.DontRequireReceiver); }
	}
}
