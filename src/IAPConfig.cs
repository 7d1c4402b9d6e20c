/*
 * Holds one store pack's product id, diamond count and decimal USD price, set by the constructor.
 */
using UnityEngine;

public class IAPConfig {
    public string itemId;
    public int diamondValue;
    public decimal usdPrice;
    public string fbUrl;

    public IAPConfig(string itemId, int diamondValue, decimal usdPrice) {
        this.itemId = itemId;
        this.diamondValue = diamondValue;
        this.usdPrice = usdPrice;
    }
}
