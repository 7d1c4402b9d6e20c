/// <summary>
/// Ids for tile contents. The food ids skip values so that special and event tiles fit into 16 to
/// 19, and 20 stays unused.
/// </summary>
public enum TileConfigId 
{
	Empty = -1,

	Coffee = 1,
	Onigiri,
	CupRamen,
	Juice,
	Sandwich,
	SteamedBun,
	Espresso,
	ChickenPoppers,
	Hotdog,
	Oden,
	BreadBun,
	Beer,
	IceCream,
	Spaghetti,
	Pudding,

	/// <summary>
	/// The second food set restarts at 21 and runs to FriedChickenDrumstick at 40.
	/// </summary>
	MelonPopsicle = 21,
	Parfait,
	Yakisoba,
	Soda,
	ChickenSkewers,
	Radler,
	OctopusDumplings,
	Tea,
	OmuRice,
	Taco,
	CurryRice,
	MisoSoup,
	Donut,
	RedBeanMochi,
	Pizza,
	Mochi,
	TempuraSoba,
	KatsuSandwich,
	CheesePie,
	FriedChickenDrumstick,

	/// <summary>
	/// Declared after the foods but set into the gap between Pudding (15) and MelonPopsicle (21).
	/// </summary>
	BentoBomb = 16,
	/// Halloween Event
	Pumpkin = 17,
	/// X'mas Event
	CandyCane = 18,
	/// Easter Event
	EasterEgg = 19
}
