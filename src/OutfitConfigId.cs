/// <summary>
/// Outfit ids: Empty is -1 for no outfit, and real outfits count up from 1.
/// </summary>
public enum OutfitConfigId {
    Empty = -1,
    CasualWear = 1,
    BasicUniform,
    UniformWithApron,
    BeachParty,
    EdoStyle,
    WaiterUniform,
    Butler,
    Idol,
    Duke,
    Ninja
}
