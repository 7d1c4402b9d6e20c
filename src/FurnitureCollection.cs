/*
 * Builds, in Unity's Awake, a static table from each FurnitureConfigId to its FurnitureConfig,
 * plus a list of those ids, so other code can read furniture prices and upgrade limits without
 * holding this component. The first fifteen entries use the five-argument constructor, with an
 * upgrade cap of 10 and their own upgrade cost. The last six use the three-argument one, which
 * fixes the cap at 1 and the upgrade cost at -1. Both statics are null until Awake runs, so
 * readers must run after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FurnitureCollection : MonoBehaviour {
    /// <summary>
    /// Dictionary.Add throws ArgumentException on a repeated key, so listing an id twice would stop
    /// Awake at that line and leave furnitureConfigIds unassigned.
    /// </summary>
    public static Dictionary<FurnitureConfigId, FurnitureConfig> furnitureConfigs;
    public static List<FurnitureConfigId> furnitureConfigIds;

    /// <summary>
    /// Each call replaces both statics with new objects, so a second instance waking would swap in
    /// a fresh, equal table.
    /// </summary>
    private void Awake() {
        furnitureConfigs = new Dictionary<FurnitureConfigId, FurnitureConfig>();

        // These five racks share a zenyCost of -1, the only negative cost in the table; what -1
        // means is up to the code that reads zenyCost.
        furnitureConfigs.Add(FurnitureConfigId.CoffeeCupsRack, new FurnitureConfig(FurnitureConfigId.CoffeeCupsRack, "Coffee Cups Rack", -1, 10, 2000));
		furnitureConfigs.Add(FurnitureConfigId.OnigiriFridgeRack, new FurnitureConfig(FurnitureConfigId.OnigiriFridgeRack, "Onigiri Fridge Rack", -1, 10, 2000));
		furnitureConfigs.Add(FurnitureConfigId.InstantRamenRack, new FurnitureConfig(FurnitureConfigId.InstantRamenRack, "Instant Ramen Rack", -1, 10, 2000));
		furnitureConfigs.Add(FurnitureConfigId.DrinksFridge, new FurnitureConfig(FurnitureConfigId.DrinksFridge, "Drinks Fridge", -1, 10, 2000));
		furnitureConfigs.Add(FurnitureConfigId.SandwichRack, new FurnitureConfig(FurnitureConfigId.SandwichRack, "Sandwich Rack", -1, 10, 2000));
		// From here on, the price rises with each entry, from 15000 to 150000, and the upgrade
		// cost from 2500 to 10000.
		furnitureConfigs.Add(FurnitureConfigId.BunSteamer, new FurnitureConfig(FurnitureConfigId.BunSteamer, "Bun Steamer", 15000, 10, 2500));
	    furnitureConfigs.Add(FurnitureConfigId.EspressoMachine, new FurnitureConfig(FurnitureConfigId.EspressoMachine, "Expresso Machine", 25000, 10, 3000));
		furnitureConfigs.Add(FurnitureConfigId.BigChickenRack, new FurnitureConfig(FurnitureConfigId.BigChickenRack, "Big Chicken Rack", 35000, 10, 3500));
		furnitureConfigs.Add(FurnitureConfigId.HotdogRack, new FurnitureConfig(FurnitureConfigId.HotdogRack, "Hotdog Rack", 50000, 10, 4000));
		furnitureConfigs.Add(FurnitureConfigId.OdenCounter, new FurnitureConfig(FurnitureConfigId.OdenCounter, "Oden Counter", 60000, 10, 5000));
		furnitureConfigs.Add(FurnitureConfigId.BreadShelf, new FurnitureConfig(FurnitureConfigId.BreadShelf, "Bread Shelf", 70000, 10, 6000));
		furnitureConfigs.Add(FurnitureConfigId.BeerFridge, new FurnitureConfig(FurnitureConfigId.BeerFridge, "Beer Fridge", 80000, 10, 7000));
		furnitureConfigs.Add(FurnitureConfigId.SoftServeDispenser, new FurnitureConfig(FurnitureConfigId.SoftServeDispenser, "Soft Serve Dispenser", 100000, 10, 8000));
		furnitureConfigs.Add(FurnitureConfigId.MicrowaveFoodRack, new FurnitureConfig(FurnitureConfigId.MicrowaveFoodRack, "Microwave Food Rack", 125000, 10, 9000));
		furnitureConfigs.Add(FurnitureConfigId.DessertShelf, new FurnitureConfig(FurnitureConfigId.DessertShelf, "Dessert Shelf", 150000, 10, 10000));

		// The three-argument constructor gives these six a maxUpgrade of 1 and an upgradeCost of
		// -1.
		furnitureConfigs.Add(FurnitureConfigId.UmbrellaRack, new FurnitureConfig(FurnitureConfigId.UmbrellaRack, "Umbrella Rack", 10000));
		furnitureConfigs.Add(FurnitureConfigId.MagazineRack, new FurnitureConfig(FurnitureConfigId.MagazineRack, "Magazine Rack", 25000));
		furnitureConfigs.Add(FurnitureConfigId.CounterSeats, new FurnitureConfig(FurnitureConfigId.CounterSeats, "Counter Seats", 50000));
		furnitureConfigs.Add(FurnitureConfigId.Microwave, new FurnitureConfig(FurnitureConfigId.Microwave, "Microwave", 100000));
		furnitureConfigs.Add(FurnitureConfigId.Atm, new FurnitureConfig(FurnitureConfigId.Atm, "Atm", 250000));
        furnitureConfigs.Add(FurnitureConfigId.GameMachine, new FurnitureConfig(FurnitureConfigId.GameMachine, "Game Machine", 500000));

        // Copies the keys in the order the dictionary enumerates them, which the Dictionary
        // contract does not promise to be insertion order.
        furnitureConfigIds = new List<FurnitureConfigId>(furnitureConfigs.Keys);
    }
}
