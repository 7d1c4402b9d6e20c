/*
 * Builds the game's outfit catalogue when this component wakes. It fills a dictionary from
 * OutfitConfigId to OutfitConfig and a separate list of the same ids in a fixed order. Both are
 * static, so every reader shares one copy and sees null until some instance's Awake has run. The
 * list is needed because Dictionary enumeration order is not guaranteed: code that wants the
 * outfits in sequence should walk outfitConfigIds and look each id up in outfitConfigs.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutfitCollection : MonoBehaviour 
{
	#region Static Members
	/// <summary>
	/// Each value bundles two text strings, a male and a female asset name, two flags and five
	/// numbers, all interpreted inside OutfitConfig.
	/// </summary>
	public static Dictionary<OutfitConfigId, OutfitConfig> outfitConfigs;
	public static List<OutfitConfigId> outfitConfigIds;
	#endregion

	/// <summary>
	/// Replaces both static collections on every call, so a second instance waking later rebuilds
	/// them from scratch rather than adding to them; Dictionary.Add would throw ArgumentException
	/// if one id were added twice here.
	/// </summary>
	private void Awake()
	{
		// Outfit config
		outfitConfigs = new Dictionary<OutfitConfigId, OutfitConfig> ();

		outfitConfigs.Add (OutfitConfigId.CasualWear, new OutfitConfig (
			"CASUAL_WEAR",
			"CASUAL_WEAR",
			"outfit_male_casual_wear",
			"outfit_female_casual_wear",
			false, false,
			0, 0, 0, 0, 0.0f
			));

		outfitConfigs.Add (OutfitConfigId.BasicUniform, new OutfitConfig (
			"BASIC_UNIFORM",
			"BASIC_UNIFORM",
			"outfit_male_basic_uniform",
			"outfit_female_basic_uniform",
			false, false,
			5000, 0, 1, 0, 0.0f
			));

		outfitConfigs.Add (OutfitConfigId.UniformWithApron, new OutfitConfig (
			"UNIFORM_WITH_APRON",
			"UNIFORM_WITH_APRON",
			"outfit_male_long_sleeves",
			"outfit_female_uniform_with_apron",
			false, false,
			50000, 0, 0, 5, 0.1f
			));

		outfitConfigs.Add (OutfitConfigId.BeachParty, new OutfitConfig (
			"BEACH_PARTY",
			"BEACH_PARTY",
			"outfit_male_beach_party",
			"outfit_female_beach_party",
			false, false,
			500000, 0, 3, 0, 0.0f
			));

		outfitConfigs.Add (OutfitConfigId.EdoStyle, new OutfitConfig (
			"EDO_STYLE",
			"EDO_STYLE",
			"outfit_male_edo_style",
			"outfit_female_edo_style",
			false, false,
			750000, 0, 2, 10, 0.15f
			));

		// From here the first two strings can differ (WAITER and WAITRESS), so the two slots are
		// not interchangeable.
		outfitConfigs.Add (OutfitConfigId.WaiterUniform, new OutfitConfig (
			"WAITER",
			"WAITRESS",
			"outfit_male_waiter",
			"outfit_female_waitress",
			false, false,
			1500000, 0, 6, 5, 0.2f
			));

		// From Butler on, the first integer is 0 and the second is non-zero, the reverse of the
		// earlier entries with a non-zero first integer.
		outfitConfigs.Add (OutfitConfigId.Butler, new OutfitConfig (
			"BUTLER",
			"MAID",
			"outfit_male_butler",
			"outfit_female_maid",
			false, false,
			0, 500, 5, 10, 0.25f
			));

		outfitConfigs.Add (OutfitConfigId.Idol, new OutfitConfig (
			"IDOL",
			"IDOL",
			"outfit_male_idol",
			"outfit_female_idol",
			false, false,
			0, 500, 0, 15, 0.25f
			));

		outfitConfigs.Add (OutfitConfigId.Duke, new OutfitConfig (
			"DUKE",
			"DUCHESS",
			"outfit_male_duke",
			"outfit_female_duchess",
			false, false,
			0, 500, 8, 0, 0.25f
			));

		// Ninja is the only entry whose second flag is true.
		outfitConfigs.Add (OutfitConfigId.Ninja, new OutfitConfig (
			"NINJA",
			"ANDROID",
			"outfit_male_ninja",
			"outfit_female_android",
			false, true,
			0, 600, 0, 20, 0.25f
			));

		// Lists the same ten ids in the same order as the Add calls above; an id added to the
		// dictionary but not here is skipped by any loop over this list.
		outfitConfigIds = new List<OutfitConfigId> ();
		outfitConfigIds.Add (OutfitConfigId.CasualWear);
		outfitConfigIds.Add (OutfitConfigId.BasicUniform);
		outfitConfigIds.Add (OutfitConfigId.UniformWithApron);
		outfitConfigIds.Add (OutfitConfigId.BeachParty);
		outfitConfigIds.Add (OutfitConfigId.EdoStyle);
		outfitConfigIds.Add (OutfitConfigId.WaiterUniform);
		outfitConfigIds.Add (OutfitConfigId.Butler);
		outfitConfigIds.Add (OutfitConfigId.Idol);
		outfitConfigIds.Add (OutfitConfigId.Duke);
		outfitConfigIds.Add (OutfitConfigId.Ninja);
	}
}
