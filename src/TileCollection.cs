/*
 * Builds the static tile catalogue when this component wakes. It makes a dictionary from
 * TileConfigId to TileConfig holding 35 normal food tiles and four special tiles, plus a list of
 * only the normal ids in insertion order. Normal tiles use the ten-argument TileConfig constructor
 * with cost, upgrade, unlock day and two scores. Special tiles use the four-argument one and leave
 * the rest at defaults. Both collections are shared, null until Awake runs, and rebuilt wholesale
 * on every Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileCollection : MonoBehaviour 
{
	#region Static Members
	/// <summary>
	/// Also holds the special tiles; code that wants only normal tiles should iterate
	/// normalTileConfigIds and look each id up here.
	/// </summary>
	public static Dictionary<TileConfigId, TileConfig> tileConfigs;
	/// <summary>
	/// Gives the normal tiles a defined order, since Dictionary enumeration order is not
	/// guaranteed; it lists all 35 normal ids and none of the special ones.
	/// </summary>
	public static List<TileConfigId> normalTileConfigIds;
	#endregion

	private void Awake()
	{
		// Argument order for normal tiles is name key, type, zenyCost, maxUpgrade, upgradeCost,
		// unlockableDay, sprite name, score, match4 sprite name, scoreMatch4. In every normal
		// entry maxUpgrade is 20 and scoreMatch4 is score plus 5, for example Coffee 10 and 15 or
		// Taco 25 and 30.
		tileConfigs = new Dictionary<TileConfigId, TileConfig> ();

		// Add normal tiles
		tileConfigs.Add (TileConfigId.Coffee, 
			new TileConfig ("COFFEE", TileType.Normal, -1, 20, 2000, -1, "normal_coffee", 10, "match4_coffee", 15));

		// Onigiri, CupRamen, Juice and Sandwich repeat Coffee's numbers exactly: zenyCost -1,
		// upgradeCost 2000, unlockableDay -1 and scores 10 and 15.
		tileConfigs.Add (TileConfigId.Onigiri, 
			new TileConfig ("ONIGIRI", TileType.Normal, -1, 20, 2000, -1, "normal_onigiri", 10, "match4_onigiri", 15));

		tileConfigs.Add (TileConfigId.CupRamen, 
			new TileConfig ("CUP_RAMEN", TileType.Normal, -1, 20, 2000, -1, "normal_cupramen", 10, "match4_cupramen", 15));

		tileConfigs.Add (TileConfigId.Juice, 
			new TileConfig ("JUICE", TileType.Normal, -1, 20, 2000, -1, "normal_juice", 10, "match4_juice", 15));

		tileConfigs.Add (TileConfigId.Sandwich, 
			new TileConfig ("SANDWICH", TileType.Normal, -1, 20, 2000, -1, "normal_sandwich", 10, "match4_sandwich", 15));
		
		// From SteamedBun to Pudding, zenyCost rises from 15000 to 150000, upgradeCost from 2500
		// to 10000 and score by one per tile, while unlockableDay stays -1.
		tileConfigs.Add (TileConfigId.SteamedBun, 
			new TileConfig ("STEAMED_BUN", TileType.Normal, 15000, 20, 2500, -1, "normal_steamedbun", 11, "match4_steamedbun", 16));

		tileConfigs.Add (TileConfigId.Espresso, 
			new TileConfig ("ESPRESSO", TileType.Normal, 25000, 20, 3000, -1, "normal_espresso", 12, "match4_espresso", 17));

		tileConfigs.Add (TileConfigId.ChickenPoppers, 
			new TileConfig ("CHICKEN_POPPERS", TileType.Normal, 35000, 20, 3500, -1, "normal_chickenonstick", 13, "match4_chickenonstick", 18));

		tileConfigs.Add (TileConfigId.Hotdog, 
			new TileConfig ("HOTDOG", TileType.Normal, 50000, 20, 4000, -1, "normal_hotdog", 14, "match4_hotdog", 19));

		tileConfigs.Add (TileConfigId.Oden, 
			new TileConfig ("ODEN", TileType.Normal, 60000, 20, 5000, -1, "normal_oden", 15, "match4_oden", 20));
		
		tileConfigs.Add (TileConfigId.BreadBun, 
			new TileConfig ("BREAD_BUN", TileType.Normal, 70000, 20, 6000, -1, "normal_breadbun", 16, "match4_breadbun", 21));

		tileConfigs.Add (TileConfigId.Beer, 
			new TileConfig ("BEER", TileType.Normal, 80000, 20, 7000, -1, "normal_beer", 17, "match4_beer", 22));

		tileConfigs.Add (TileConfigId.IceCream, 
			new TileConfig ("ICE_CREAM", TileType.Normal, 100000, 20, 8000, -1, "normal_icecream", 18, "match4_icecream", 23));

		tileConfigs.Add (TileConfigId.Spaghetti, 
			new TileConfig ("SPAGHETTI", TileType.Normal, 125000, 20, 9000, -1, "normal_spaghetti", 19, "match4_spaghetti", 24));
		
		tileConfigs.Add (TileConfigId.Pudding, 
			new TileConfig ("PUDDING", TileType.Normal, 150000, 20, 10000, -1, "normal_pudding", 20, "match4_pudding", 25));
		
		// The ten tiles from MelonPopsicle to Taco carry unlockableDay 100. Their zenyCost
		// restarts lower at 75000 and score restarts at 16, while upgradeCost keeps climbing by
		// 1000 per tile from 11000, so purchase cost and upgrade cost do not rise in step.
		tileConfigs.Add (TileConfigId.MelonPopsicle, 
			new TileConfig ("MELON_POPSICLE", TileType.Normal, 75000, 20, 11000, 100, "normal_melonpopsicle", 16, "match4_melonpopsicle", 21));
		
		tileConfigs.Add (TileConfigId.Parfait, 
			new TileConfig ("PARFAIT", TileType.Normal, 85000, 20, 12000, 100, "normal_parfait", 17, "match4_parfait", 22));
		
		tileConfigs.Add (TileConfigId.Yakisoba, 
			new TileConfig ("YAKI_SOBA", TileType.Normal, 100000, 20, 13000, 100, "normal_yakisoba", 18, "match4_yakisoba", 23));
		
		tileConfigs.Add (TileConfigId.Soda, 
			new TileConfig ("SODA", TileType.Normal, 120000, 20, 14000, 100, "normal_soda", 19, "match4_soda", 24));

		// Sprite names need not match the config name. ChickenSkewers loads normal_yakitori, as
		// ChickenPoppers loads normal_chickenonstick and OctopusDumplings normal_takoyaki, because
		// TileConfig builds the sprite path from spriteName alone.
		tileConfigs.Add (TileConfigId.ChickenSkewers, 
			new TileConfig ("CHICKEN_SKEWERS", TileType.Normal, 150000, 20, 15000, 100, "normal_yakitori", 20, "match4_yakitori", 25));
		
		tileConfigs.Add (TileConfigId.Radler, 
			new TileConfig ("RADLER", TileType.Normal, 160000, 20, 16000, 100, "normal_radler", 21, "match4_radler", 26));
		
		tileConfigs.Add (TileConfigId.OctopusDumplings, 
			new TileConfig ("OCTOPUS_DUMPLINGS", TileType.Normal, 170000, 20, 17000, 100, "normal_takoyaki", 22, "match4_takoyaki", 27));
		
		tileConfigs.Add (TileConfigId.Tea, 
			new TileConfig ("TEA", TileType.Normal, 180000, 20, 18000, 100, "normal_tea", 23, "match4_tea", 28));

		tileConfigs.Add (TileConfigId.OmuRice, 
			new TileConfig ("OMU_RICE", TileType.Normal, 190000, 20, 19000, 100, "normal_omurice", 24, "match4_omurice", 29));
		
		tileConfigs.Add (TileConfigId.Taco, 
			new TileConfig ("TACO", TileType.Normal, 200000, 20, 20000, 100, "normal_taco", 25, "match4_taco", 30));

		// The last ten, CurryRice to FriedChickenDrumstick, carry unlockableDay 200. Their
		// zenyCost restarts at 150000 and score at 20, while upgradeCost continues from 21000 up
		// to 30000.
		tileConfigs.Add (TileConfigId.CurryRice, 
			new TileConfig ("CURRY_RICE", TileType.Normal, 150000, 20, 21000, 200, "normal_curryrice", 20, "match4_curryrice", 25));

		tileConfigs.Add (TileConfigId.MisoSoup, 
			new TileConfig ("MISO_SOUP", TileType.Normal, 160000, 20, 22000, 200, "normal_misosoup", 21, "match4_misosoup", 26));
		
		tileConfigs.Add (TileConfigId.Donut, 
			new TileConfig ("DONUT", TileType.Normal, 170000, 20, 23000, 200, "normal_donut", 22, "match4_donut", 27));

		tileConfigs.Add (TileConfigId.RedBeanMochi, 
			new TileConfig ("RED_BEAN_MOCHI", TileType.Normal, 180000, 20, 24000, 200, "normal_redbeanmochi", 23, "match4_redbeanmochi", 28));

		tileConfigs.Add (TileConfigId.Pizza, 
			new TileConfig ("PIZZA", TileType.Normal, 200000, 20, 25000, 200, "normal_pizza", 24, "match4_pizza", 29));

		tileConfigs.Add (TileConfigId.Mochi, 
			new TileConfig ("MOCHI", TileType.Normal, 210000, 20, 26000, 200, "normal_mochi", 25, "match4_mochi", 30));

		tileConfigs.Add (TileConfigId.TempuraSoba, 
			new TileConfig ("TEMPURA_SOBA", TileType.Normal, 220000, 20, 27000, 200, "normal_tempurasoba", 26, "match4_tempurasoba", 31));

		tileConfigs.Add (TileConfigId.KatsuSandwich, 
			new TileConfig ("KATSU_SANDWICH", TileType.Normal, 230000, 20, 28000, 200, "normal_katsusandwich", 27, "match4_katsusandwich", 32));

		tileConfigs.Add (TileConfigId.CheesePie, 
			new TileConfig ("CHEESE_PIE", TileType.Normal, 240000, 20, 29000, 200, "normal_cheesepie", 28, "match4_cheesepie", 33));

		tileConfigs.Add (TileConfigId.FriedChickenDrumstick, 
			new TileConfig ("FRIED_CHICKEN_DRUMSTICK", TileType.Normal, 250000, 20, 30000, 200, "normal_friedchickendrumstick", 29, "match4_friedchickendrumstick", 34));

		// Add special tiles
		tileConfigs.Add (TileConfigId.BentoBomb, 
			new TileConfig ("BOMB", TileType.Bomb, "bomb_bentobomb", 50));

		// Special tiles, starting with BentoBomb above, use the four-argument constructor. Their
		// zenyCost, maxUpgrade, upgradeCost, unlockableDay and scoreMatch4 stay 0 and
		// spriteMatch4Name stays null; each scores 50.
		tileConfigs.Add (TileConfigId.Pumpkin, 
			new TileConfig ("PUMPKIN", TileType.Pumpkin, "pumpkin", 50));

		// CandyCane and EasterEgg are typed TileType.Pumpkin rather than a type of their own, so
		// anything that branches on tileType handles them like the pumpkin tile; they differ only
		// in name key and sprite.
		tileConfigs.Add (TileConfigId.CandyCane, 
			new TileConfig ("CANDY_CANE", TileType.Pumpkin, "candy_cane", 50));

		tileConfigs.Add (TileConfigId.EasterEgg, 
			new TileConfig ("EASTER_EGG", TileType.Pumpkin, "easter_egg", 50));

		// Mirrors the 35 normal Add calls above in the same order and leaves out the four special
		// tiles; a new normal tile needs an entry in both places to show up wherever this list is
		// iterated.
		normalTileConfigIds = new List <TileConfigId> ();
		normalTileConfigIds.Add (TileConfigId.Coffee);
		normalTileConfigIds.Add (TileConfigId.Onigiri);
		normalTileConfigIds.Add (TileConfigId.CupRamen);
		normalTileConfigIds.Add (TileConfigId.Juice);
		normalTileConfigIds.Add (TileConfigId.Sandwich);
		normalTileConfigIds.Add (TileConfigId.SteamedBun);
		normalTileConfigIds.Add (TileConfigId.Espresso);
		normalTileConfigIds.Add (TileConfigId.ChickenPoppers);
		normalTileConfigIds.Add (TileConfigId.Hotdog);
		normalTileConfigIds.Add (TileConfigId.Oden);
		normalTileConfigIds.Add (TileConfigId.BreadBun);
		normalTileConfigIds.Add (TileConfigId.Beer);
		normalTileConfigIds.Add (TileConfigId.IceCream);
		normalTileConfigIds.Add (TileConfigId.Spaghetti);
		normalTileConfigIds.Add (TileConfigId.Pudding);
		normalTileConfigIds.Add (TileConfigId.MelonPopsicle);
		normalTileConfigIds.Add (TileConfigId.Parfait);
		normalTileConfigIds.Add (TileConfigId.Yakisoba);
		normalTileConfigIds.Add (TileConfigId.Soda);
		normalTileConfigIds.Add (TileConfigId.ChickenSkewers);
		normalTileConfigIds.Add (TileConfigId.Radler);
		normalTileConfigIds.Add (TileConfigId.OctopusDumplings);
		normalTileConfigIds.Add (TileConfigId.Tea);
		normalTileConfigIds.Add (TileConfigId.OmuRice);
		normalTileConfigIds.Add (TileConfigId.Taco);
		normalTileConfigIds.Add (TileConfigId.CurryRice);
		normalTileConfigIds.Add (TileConfigId.MisoSoup);
		normalTileConfigIds.Add (TileConfigId.Donut);
		normalTileConfigIds.Add (TileConfigId.RedBeanMochi);
		normalTileConfigIds.Add (TileConfigId.Pizza);
		normalTileConfigIds.Add (TileConfigId.Mochi);
		normalTileConfigIds.Add (TileConfigId.TempuraSoba);
		normalTileConfigIds.Add (TileConfigId.KatsuSandwich);
		normalTileConfigIds.Add (TileConfigId.CheesePie);
		normalTileConfigIds.Add (TileConfigId.FriedChickenDrumstick);
	}
}
