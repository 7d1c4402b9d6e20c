/*
 * Fills, in Awake, a static table mapping each diamond pack to its store product id, diamond count
 * and USD price. GetIAPConfigId looks a pack up in reverse, from its product id.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPCollection : MonoBehaviour {
    public static Dictionary<IAPConfigId, IAPConfig> iapConfigs;

    private void Awake() {
        iapConfigs = new Dictionary<IAPConfigId, IAPConfig>();

        iapConfigs.Add(IAPConfigId.Diamond100, new IAPConfig("com.syderex.konbini.diamond.100", 100, 0.99m));
        iapConfigs.Add(IAPConfigId.Diamond350, new IAPConfig("com.syderex.konbini.diamond.350", 350, 2.99m));
		iapConfigs.Add(IAPConfigId.Diamond650, new IAPConfig("com.syderex.konbini.diamond.650", 650, 4.99m));
        iapConfigs.Add(IAPConfigId.Diamond1500, new IAPConfig("com.syderex.konbini.diamond.1500", 1500, 9.99m));
        iapConfigs.Add(IAPConfigId.Diamond10000, new IAPConfig("com.syderex.konbini.diamond.10000", 10000, 49.99m));
    }

    /// <summary>
    /// Scans every entry with an exact, case-sensitive string comparison and stops at the first
    /// match. It returns IAPConfigId.Empty when nothing matches, a null itemId included, so callers
    /// must check for Empty.
    /// </summary>
    public static IAPConfigId GetIAPConfigId(string itemId) {
        IAPConfigId iapConfigId = IAPConfigId.Empty;
        foreach (KeyValuePair<IAPConfigId, IAPConfig> kv in iapConfigs) {
            if (kv.Value.itemId == itemId) {
                iapConfigId = kv.Key;
                break;
            }
        }
        return iapConfigId;
    }
}
