/*
 * Holds one furniture entry's id, display name, zeny cost, upgrade cap and upgrade cost. Both
 * constructors pass through _init, and the short one defaults to a cap of 1 and an upgrade cost of
 * -1.
 */
using UnityEngine;

public class FurnitureConfig {
	public FurnitureConfigId furnitureConfigId;
    public string name;
	public int zenyCost;
	public int maxUpgrade;
	public int upgradeCost;

    public FurnitureConfig(FurnitureConfigId furnitureConfigId, string name, int zenyCost) {
		_init (furnitureConfigId, name, zenyCost, 1, -1);
    }

    public FurnitureConfig(FurnitureConfigId furnitureConfigId, string name, int zenyCost, int maxUpgrade, int upgradeCost) {
        _init (furnitureConfigId, name, zenyCost, maxUpgrade, upgradeCost);
    }

	private void _init(FurnitureConfigId furnitureConfigId, string name, int zenyCost, int maxUpgrade, int upgradeCost) {
		this.furnitureConfigId = furnitureConfigId;
		this.name = name;
		this.zenyCost = zenyCost;
		this.maxUpgrade = maxUpgrade;
        this.upgradeCost = upgradeCost;
    }
}
