/// <summary>
/// Furniture ids, counting up from 1 in the order of FurnitureCollection.
/// </summary>
public enum FurnitureConfigId
{
	CoffeeCupsRack = 1,
	OnigiriFridgeRack,
	InstantRamenRack,
	DrinksFridge,
	SandwichRack,
	BunSteamer,
	EspressoMachine,
	BigChickenRack,
	HotdogRack,
	OdenCounter,
	BreadShelf,
	BeerFridge,
	SoftServeDispenser,
	MicrowaveFoodRack,
	DessertShelf,
	UmbrellaRack,
	MagazineRack,
	CounterSeats,
	Microwave,
	Atm,
	GameMachine
}
