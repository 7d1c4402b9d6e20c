/// <summary>
/// Power-up ids with a gap: the energy items start at 11, which makes FiveEnergies 12.
/// </summary>
public enum PowerupConfigId {
    Empty = -1,
    BentoBomb = 1,
    ThreePowerup,
    FiveMoves,
    FifteenSeconds,
    OneEnergyCapacity = 11,
    FiveEnergies,
}
