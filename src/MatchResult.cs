/*
 * Holds the outcome of one board match pass: the matched tile points grouped by an integer key,
 * and a per-cell grid describing what each cell turns into.
 */
using System.Collections.Generic;

public class MatchResultTile {
	public TileLevel newTileLevel;
	public TileType newTileType;
	public TileConfigId newTileConfigId;
	public MatchType matchType;
	public int resultId;
	public bool isTriggered;

	public MatchResultTile() {
		this.newTileLevel = TileLevel.Normal;
		this.newTileType = TileType.Normal;
		this.newTileConfigId = TileConfigId.Empty;
		this.matchType = MatchType.Empty;
		// A resultId of -1 is the starting value set for every new result tile.
		this.resultId = -1;
		this.isTriggered = false;
	}
}

public class MatchResult {
	public Dictionary<int, List<TilePoint>> matches;
	public MatchResultTile[,] matchResultTiles;

	public MatchResult() {
		matches = new Dictionary<int, List<TilePoint>>();
		// The grid matches the board dimensions and begins with every cell null; cells are filled
		// in elsewhere.
		matchResultTiles = new MatchResultTile[GameState.TILE_WIDTH, GameState.TILE_HEIGHT];
	}

	public void Clear() {
		this.matches.Clear();
		// Resets every grid cell back to null rather than to a default MatchResultTile, so readers
		// of a reused result must handle null cells.
		System.Array.Clear(this.matchResultTiles, 0, this.matchResultTiles.Length);
	}
}
