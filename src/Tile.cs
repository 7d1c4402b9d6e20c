/// <summary>
/// Holds one tile's config id, level, type and status; SetTileConfigId resets level and status and
/// derives the type from the id, while IsEmpty looks at the id alone.
/// </summary>
public class Tile {
    public TileConfigId tileConfigId;
    public TileLevel tileLevel;
    public TileType tileType;
    public TileStatus tileStatus;

    public Tile() {
    }

    // is empty
    public bool IsEmpty {
        get {
            // Only the id is checked, so the other fields play no part in emptiness.
            return tileConfigId == TileConfigId.Empty;
        }
    }

    public void SetTileConfigId(TileConfigId tileConfigId) {
        this.tileConfigId = tileConfigId;
        this.tileLevel = TileLevel.Normal;
        this.tileStatus = TileStatus.Idle;
        // Pumpkin, CandyCane and EasterEgg all map to the Pumpkin type; any id not listed, Empty
        // included, gets Normal.
        switch (tileConfigId) {
        case TileConfigId.BentoBomb:
            tileType = TileType.Bomb;
            break;
        case TileConfigId.Pumpkin:
        case TileConfigId.CandyCane:
        case TileConfigId.EasterEgg:
            tileType = TileType.Pumpkin;
            break;
        default:
            tileType = TileType.Normal;
            break;
        }
    }
}
