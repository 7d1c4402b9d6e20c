/// <summary>
/// Zeny pack ids: Empty is -1, and the three packs are 1 to 3.
/// </summary>
public enum ZenyConfigId {
    Empty = -1,
    Zeny50 = 1,
    Zeny125,
    Zeny250,
}
