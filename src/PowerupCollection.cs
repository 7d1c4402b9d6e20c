/*
 * Fills a static dictionary of six powerups when this component wakes, pairing each
 * PowerupConfigId with an icon name, title and description text keys, and a diamond cost. Readers
 * see null until Awake has run, and each Awake rebuilds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupCollection : MonoBehaviour 
{
	#region Static Members
	public static Dictionary<PowerupConfigId, PowerupConfig> powerupConfigs;
	#endregion

	/// <summary>
	/// Every entry costs 100 diamonds, and both energy powerups reuse the ico_energy_87 icon, so
	/// only their text keys tell them apart.
	/// </summary>
	private void Awake()
	{
		// Powerup config
		powerupConfigs = new Dictionary<PowerupConfigId, PowerupConfig> ();

		powerupConfigs.Add (PowerupConfigId.BentoBomb, new PowerupConfig (
			"ico_bentobomb_300",
			"BENTO_BOMB_TITLE",
			"BENTO_BOMB_DESC",
			100
			));

		powerupConfigs.Add (PowerupConfigId.ThreePowerup, new PowerupConfig (
			"ico_3powerups_300",
			"3_POWER_UP_TITLE",
			"3_POWER_UP_DESC",
			100
			));

		powerupConfigs.Add (PowerupConfigId.FiveMoves, new PowerupConfig (
			"ico_5moves",
			"EXTRA_5_MOVES_TITLE",
			"EXTRA_5_MOVES_DESC",
			100
			));

		powerupConfigs.Add (PowerupConfigId.FifteenSeconds, new PowerupConfig (
			"ico_timeextend_300",
			"EXTRA_15_SECONDS_TITLE",
			"EXTRA_15_SECONDS_DESC",
			100
			));

		powerupConfigs.Add (PowerupConfigId.OneEnergyCapacity, new PowerupConfig (
			"ico_energy_87",
			"1_ENERGY_CAPACITY_TITLE",
			"1_ENERGY_CAPACITY_DESC",
			100
			));

		powerupConfigs.Add (PowerupConfigId.FiveEnergies, new PowerupConfig (
			"ico_energy_87",
			"5_ENERGY_TITLE",
			"5_ENERGY_DESC",
			100
			));
	}
}
