/*
 * Defines three coin packs keyed by ZenyConfigId, each pairing a diamondCost with a zenyValue. The
 * static table exists only after Awake has run.
 */
using System.Collections.Generic;

using UnityEngine;

public class ZenyConfig {

	public int diamondCost;
	public int zenyValue;

	/// <summary>
	/// Built on every read from the formatted zenyValue and the localized coin word.
	/// </summary>
	public string name {
		get { return GameUtil.FormatInteger(zenyValue) + " " + Language.Get("COIN"); }
	}

	public ZenyConfig(int diamondCost, int zenyValue) {
		this.diamondCost = diamondCost;
		this.zenyValue = zenyValue;
	}
}

public class ZenyCollection : MonoBehaviour {

	public static Dictionary<ZenyConfigId, ZenyConfig> zenyConfigs;

	void Awake() {

		zenyConfigs = new Dictionary<ZenyConfigId, ZenyConfig>();
		// Larger packs give more coins per diamond: 50000 / 100 = 500, 125000 / 200 = 625, and
		// 250000 / 300 is about 833.
		zenyConfigs.Add(ZenyConfigId.Zeny50, new ZenyConfig(100, 50000));
		zenyConfigs.Add(ZenyConfigId.Zeny125, new ZenyConfig(200, 125000));
		zenyConfigs.Add(ZenyConfigId.Zeny250, new ZenyConfig(300, 250000));
	}
}
