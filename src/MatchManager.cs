/*
 * Finds match-three runs on the tile grid and builds a MatchResult that tags each affected cell
 * with a match type, a group id and any special tile to create. FindMatch runs the column scan,
 * then the row scan, then joins runs that cross. It can then chain the effects of special tiles,
 * and last it buckets cells by group id. ManualTriggerSpecialTile skips the scans and starts the
 * chain from one cell. All steps write into the shared matchResult and take group ids from
 * currentResultId, so both are reset at the start of each public call, and Init must run before
 * FindMatch because it creates the claim map the scans use.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchManager : MonoBehaviour {
	/// <summary>
	/// Points already claimed by a run during the current scan. Each scan clears it, and a run
	/// stops growing when it reaches a claimed point, so runs in the same direction never overlap;
	/// only its keys are read here.
	/// </summary>
	Dictionary<TilePoint, TileConfigId> stack;

	/// <summary>
	/// Result being built by the current public call; every private step reads and writes it,
	/// mostly through GetMatchResultTile.
	/// </summary>
	MatchResult matchResult;
	/// <summary>
	/// Next group id to hand out. Each line run and each special-tile effect takes a fresh value,
	/// and a cell reassigned later keeps only the last id it got.
	/// </summary>
	int currentResultId = -1;

	public void Init() {
		stack = new Dictionary<TilePoint, TileConfigId>();
	}

	/// <summary>
	/// Order matters: FindColumnRowMatch needs both run lists, TriggerSpecialTiles reads the types
	/// and ids the scans set, and grouping must come last. When findSpecialTiles is false, special
	/// tiles inside matched runs are only marked as part of their run and set off no further cells.
	/// </summary>
	public MatchResult FindMatch(Tile[,] tiles, MatchItem a, MatchItem b, bool findSpecialTiles) {
		matchResult = new MatchResult();
		currentResultId = 0;

		List<TilePoint[]> columnMatchDatas = FindColumnMatch(tiles, a, b);
		// The row scan runs after the column scan, so a cell in both a column run and a row run
		// ends with matchType Row and the row's group id until the merge step.
		List<TilePoint[]> rowMatchDatas = FindRowMatch(tiles, a, b);

		FindColumnRowMatch(tiles, columnMatchDatas, rowMatchDatas, a, b);

		if (findSpecialTiles) {
			TriggerSpecialTiles(tiles);
		}

		GroupMatchResults();

		return matchResult;
	}

	/// <summary>
	/// Starts a special-tile chain from one cell without any line match. The cell is tagged Row, so
	/// a Match4 tile there clears its row and a bomb there uses the small radius. The chain starts
	/// only if the board tile at that point is special; otherwise the result holds only that cell.
	/// </summary>
	public MatchResult ManualTriggerSpecialTile(Tile[,] tiles, TilePoint tilePoint) {
		matchResult = new MatchResult();
		currentResultId = 0;
		MatchResultTile matchResultTile = GetMatchResultTile(tilePoint.x, tilePoint.y, true);
		matchResultTile.matchType = MatchType.Row;
		TriggerSpecialTiles(tiles);
		GroupMatchResults();

		return matchResult;
	}

	/// <summary>
	/// Scans each column along y for runs of at least three matching tiles, tags their cells, and
	/// returns each run as an array of points in index order for the merge step.
	/// </summary>
	List<TilePoint[]> FindColumnMatch(Tile[,] tiles, MatchItem a, MatchItem b) {
		stack.Clear();

		List<TilePoint[]> datas = new List<TilePoint[]>();

		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				Tile t = tiles[x, y];
				if (t.IsEmpty) {
					continue;
				}
				
				int matchCount = 0;
				// Looks ahead at most four cells and never past index 5; e.g. y = 0 checks indices
				// 1 to 4 (a run of up to five), while y = 3 checks only 4 and 5.
				int endPoint = Mathf.Min(5, y + 4);

				// A Normal tile matches on its own config, and a Bomb takes the config of the next
				// cell so it can lead a run. Any other tile type keeps Empty.
				TileConfigId baseMatchTileConfigId = TileConfigId.Empty;
				if (t.tileType == TileType.Normal) {
					baseMatchTileConfigId = t.tileConfigId;
				} else if (t.tileType == TileType.Bomb && y + 1 <= endPoint && !tiles[x, y + 1].IsEmpty) {
					baseMatchTileConfigId = tiles[x, y + 1].tileConfigId;
				}

				int i;
				for (i = y + 1; i <= endPoint; i++) {
					// A Bomb cell never ends the run, whatever its config or state. Any other cell
					// ends it when it is empty, has another config or is still moving.
					if ((tiles[x, i].IsEmpty || baseMatchTileConfigId != tiles[x, i].tileConfigId || tiles[x, i].tileStatus == TileStatus.Moving) && tiles[x, i].tileType != TileType.Bomb) {
						break;
					}

					TilePoint tilePoint = new TilePoint(x, i);
					// Stops at a point that an earlier run in this scan already took, so the same
					// cells are not counted twice.
					if (stack.ContainsKey(tilePoint)) {
						break;
					}

					matchCount++;
				}

				// matchCount counts only the cells after y, so two or more means a run of at least
				// three.
				if (matchCount >= 2) {
					int start = y;
					// i is the first index that failed, or endPoint + 1 if none did, so i - 1 is
					// the last matching cell; e.g. start 0 with indices 1 to 3 matching and 4 not
					// gives i = 4, endPoint 3, length 4.
					endPoint = Mathf.Min(5, i - 1);
					int length = endPoint - start + 1;

					TilePoint[] data = new TilePoint[length];
					for (int j = start; j <= endPoint; j++) {
						int index = j - start;
						TilePoint tilePoint = new TilePoint(x, j);
						if (!stack.ContainsKey(tilePoint)) {
							stack.Add(tilePoint, tiles[x, j].tileConfigId);
						}

						MatchResultTile matchResultTile = GetMatchResultTile(x, j, true);
						matchResultTile.matchType = MatchType.Column;
						matchResultTile.resultId = currentResultId;
						// When both items are given, the new special tile goes on whichever of
						// their points lies inside the run: a run of four makes a Match4 tile of
						// the run's config, and a run of five makes a Bomb.
						if (a && b) {
							if ((a.point.x == x && a.point.y == j) || (b.point.x == x && b.point.y == j)) {
								if (length == 4) {
									matchResultTile.newTileLevel = TileLevel.Match4;
									matchResultTile.newTileConfigId = baseMatchTileConfigId;
								} else if (length == 5) {
									matchResultTile.newTileType = TileType.Bomb;
								}
							}
						} else {
							// Without the items, the special tile goes on a fixed cell: index 2
							// for a run of four, index 3 for a run of five. Runs of three create
							// nothing.
							if (length == 4) {
								if (index == 2) {
									matchResultTile.newTileLevel = TileLevel.Match4;
									matchResultTile.newTileConfigId = baseMatchTileConfigId;
								}
							} else if (length == 5) {
								if (index == 3) {
									matchResultTile.newTileType = TileType.Bomb;
								}
							}
						}

						data[j - start] = tilePoint;
					}

					datas.Add(data);

					currentResultId++;
				}
			}
		}

		return datas;
	}

	/// <summary>
	/// Same scan as FindColumnMatch with the axes swapped. It walks each row along x, tags cells
	/// Row, and overwrites the type and group id of cells a column run already tagged.
	/// </summary>
	List<TilePoint[]> FindRowMatch(Tile[,] tiles, MatchItem a, MatchItem b) {
		stack.Clear();
		
		List<TilePoint[]> datas = new List<TilePoint[]>();

		for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
			for (int x = 0; x < GameState.TILE_WIDTH; x++) {
				Tile t = tiles[x, y];
				if (t.IsEmpty) {
					continue;
				}
				
				int matchCount = 0;
				int endPoint = Mathf.Min(5, x + 4);

				TileConfigId baseMatchTileConfigId = TileConfigId.Empty;
				if (t.tileType == TileType.Normal) {
					baseMatchTileConfigId = t.tileConfigId;
				} else if (t.tileType == TileType.Bomb && x + 1 <= endPoint && !tiles[x + 1, y].IsEmpty) {
					baseMatchTileConfigId = tiles[x + 1, y].tileConfigId;
				}

				int i;
				for (i = x + 1; i <= endPoint; i++) {
					if ((tiles[i, y].IsEmpty || baseMatchTileConfigId != tiles[i, y].tileConfigId || tiles[i, y].tileStatus == TileStatus.Moving) && tiles[i, y].tileType != TileType.Bomb) {
						break;
					}

					TilePoint tilePoint = new TilePoint(i, y);
					if (stack.ContainsKey(tilePoint)) {
						break;
					}

					matchCount++;
				}
				
				if (matchCount >= 2) {
					int start = x;
					endPoint = Mathf.Min(5, i - 1);
					int length = endPoint - start + 1;

					TilePoint[] data = new TilePoint[length];
					for (int j = start; j <= endPoint; j++) {
						int index = j - start;
						TilePoint tilePoint = new TilePoint(j, y);
						if (!stack.ContainsKey(tilePoint)) {
							stack.Add(tilePoint, tiles[j, y].tileConfigId);
						}

						MatchResultTile matchResultTile = GetMatchResultTile(j, y, true);
						matchResultTile.matchType = MatchType.Row;
						matchResultTile.resultId = currentResultId;
						if (a && b) {
							if ((a.point.x == j && a.point.y == y) || (b.point.x == j && b.point.y == y)) {
								if (length == 4) {
									matchResultTile.newTileLevel = TileLevel.Match4;
									matchResultTile.newTileConfigId = baseMatchTileConfigId;
								} else if (length == 5) {
									matchResultTile.newTileType = TileType.Bomb;
								}
							}
						} else {
							if (length == 4) {
								if (index == 2) {
									matchResultTile.newTileLevel = TileLevel.Match4;
									matchResultTile.newTileConfigId = baseMatchTileConfigId;
								}
							} else if (length == 5) {
								if (index == 3) {
									matchResultTile.newTileType = TileType.Bomb;
								}
							}
						}

						data[j - start] = tilePoint;
					}

					datas.Add(data);

					currentResultId++;
				}
			}
		}

		return datas;
	}

	/// <summary>
	/// Finds where a column run crosses a row run and joins the two. For each column run only the
	/// first crossing found is kept: a row run is tested when its first point shares the column
	/// cell's y, and then its points are checked for the same x.
	/// </summary>
	void FindColumnRowMatch(Tile[,] tiles, List<TilePoint[]> columnMatchDatas, List<TilePoint[]> rowMatchDatas, MatchItem a, MatchItem b) {
		List<TilePoint> results = new List<TilePoint>();

		List<int> columns = new List<int>();
		List<int> rows = new List<int>();

		bool found = false;
		for (int i = 0; i < columnMatchDatas.Count; i++) {
			found = false;
			for (int j = 0; j < columnMatchDatas[i].Length; j++) {
				TilePoint tilePoint = columnMatchDatas[i][j];
				for (int k = 0; k < rowMatchDatas.Count; k++) {
					if (tilePoint.y == rowMatchDatas[k][0].y) {
						for (int l = 0; l < rowMatchDatas[k].Length; l++) {
							TilePoint tp = rowMatchDatas[k][l];
							if (tilePoint.x == tp.x) {
								results.Add(tilePoint);

								columns.Add(i);
								rows.Add(k);

								found = true;

								break;
							}
						}
					}

					if (found) {
						break;
					}
				}

				if (found) {
					break;
				}
			}
		}

		// For each crossing, the column run's group id is read from its first cell and copied onto
		// every other cell of the row run, so GroupMatchResults puts both runs in one list. The
		// crossing cell keeps its own id and is set to become a Bomb.
		for (int i = 0; i < columns.Count; i++) {
			TilePoint p = results[i];
			TilePoint[] columnMatchData = columnMatchDatas[columns[i]];
			TilePoint[] rowMatchData = rowMatchDatas[rows[i]];

			int columnResultId = -1;
			for (int j = 0; j < columnMatchData.Length; j++) {
				TilePoint tilePoint = columnMatchData[j];
				MatchResultTile matchResultTile = GetMatchResultTile(tilePoint.x, tilePoint.y, true);
				if (columnResultId == -1) {
					columnResultId = matchResultTile.resultId;
				}
			}

			int rowResultId = -1;
			for (int j = 0; j < rowMatchData.Length; j++) {
				TilePoint tilePoint = rowMatchData[j];
				if (p.x != tilePoint.x || p.y != tilePoint.y) {
					MatchResultTile matchResultTile = GetMatchResultTile(tilePoint.x, tilePoint.y, true);
					if (rowResultId == -1) {
						rowResultId = matchResultTile.resultId;
					}
					matchResultTile.resultId = columnResultId;
				} else {
					MatchResultTile matchResultTile = GetMatchResultTile(tilePoint.x, tilePoint.y, true);
					matchResultTile.newTileType = TileType.Bomb;
				}
			}
		}
	}

	/// <summary>
	/// Chains special-tile effects in waves. The first wave is every tagged cell whose board tile
	/// is special, meaning not Empty level and either not Normal level or a Bomb. Each wave fires
	/// its Match4 and Bomb tiles, which tag more cells and queue any special tiles among them for
	/// the next wave; the loop ends when a wave queues nothing. Each tile fires at most once
	/// because of isTriggered.
	/// </summary>
	void TriggerSpecialTiles(Tile[,] tiles) {
		Dictionary<TilePoint, bool> toTriggerTiles = new Dictionary<TilePoint, bool>();

		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				if (matchResult.matchResultTiles[x, y] != null) {
					TilePoint tilePoint = new TilePoint(x, y);
					if (!toTriggerTiles.ContainsKey(tilePoint) && tiles[x, y].tileLevel != TileLevel.Empty && !(tiles[x, y].tileLevel == TileLevel.Normal && tiles[x, y].tileType != TileType.Bomb)) {
						toTriggerTiles.Add(tilePoint, true);
					}
				}
			}
		}

		Dictionary<TilePoint, bool> newToTriggerTiles = new Dictionary<TilePoint, bool>();
		while (toTriggerTiles.Count > 0) {
			newToTriggerTiles.Clear();
			foreach (KeyValuePair<TilePoint, bool> kv in toTriggerTiles) {
				TilePoint tilePoint = kv.Key;
				MatchResultTile matchResultTile = matchResult.matchResultTiles[tilePoint.x, tilePoint.y];
				if (!matchResultTile.isTriggered) {
					matchResultTile.isTriggered = true;
					Tile tile = tiles[tilePoint.x, tilePoint.y];
					if (tile.tileLevel == TileLevel.Match4) {
						TriggerMatch4Tile(tiles, toTriggerTiles, newToTriggerTiles, matchResultTile, tilePoint);
					} else if (tile.tileType == TileType.Bomb) {
						TriggerBombTile(tiles, toTriggerTiles, newToTriggerTiles, matchResultTile, tilePoint);
					}
				}
			}

			// Copied rather than assigned because newToTriggerTiles is cleared at the top of the
			// next pass, which would empty the wave being iterated.
			toTriggerTiles = new Dictionary<TilePoint, bool>(newToTriggerTiles);
		}
	}

	/// <summary>
	/// Clears a full line through the Match4 tile, turned across from the way the tile was hit. A
	/// Column or row-clear hit clears its column, and a Row, column-clear or bomb hit clears its
	/// row; other match types do nothing. Each cell in the line gets the new group id and type, and
	/// special tiles on it are queued.
	/// </summary>
	void TriggerMatch4Tile(Tile[,] tiles, Dictionary<TilePoint, bool> toTriggerTiles, Dictionary<TilePoint, bool> newToTriggerTiles, MatchResultTile matchResultTile, TilePoint tilePoint) {
		if (matchResultTile.matchType == MatchType.Column || matchResultTile.matchType == MatchType.Match4Row) {
			currentResultId++;
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				MatchResultTile currentMatchResultTile = GetMatchResultTile(tilePoint.x, y, true);
				currentMatchResultTile.matchType = MatchType.Match4Column;
				currentMatchResultTile.resultId = currentResultId;
				QueueSpecialTile(tilePoint.x, y, tiles, currentMatchResultTile, toTriggerTiles, newToTriggerTiles);
			}
		} else if (matchResultTile.matchType == MatchType.Row || matchResultTile.matchType == MatchType.Match4Column || matchResultTile.matchType == MatchType.Bomb) {
			currentResultId++;
			for (int x = 0; x < GameState.TILE_WIDTH; x++) {
				MatchResultTile currentMatchResultTile = GetMatchResultTile(x, tilePoint.y, true);
				currentMatchResultTile.matchType = MatchType.Match4Row;
				currentMatchResultTile.resultId = currentResultId;
				QueueSpecialTile(x, tilePoint.y, tiles, currentMatchResultTile, toTriggerTiles, newToTriggerTiles);
			}
		}
	}

	/// <summary>
	/// Blasts a square around the bomb: 3 by 3 normally, 5 by 5 when the bomb itself was caught by
	/// a line clear or another blast. Cells off the board come back null and are skipped, so e.g. a
	/// radius 2 blast at (0, 0) covers only the 3 by 3 corner. Cells due to become a Match4 tile
	/// are left out.
	/// </summary>
	void TriggerBombTile(Tile[,] tiles, Dictionary<TilePoint, bool> toTriggerTiles, Dictionary<TilePoint, bool> newToTriggerTiles, MatchResultTile matchResultTile, TilePoint tilePoint) {
		currentResultId++;
		int radius = 1;
		if (matchResultTile.matchType == MatchType.Match4Column || matchResultTile.matchType == MatchType.Match4Row || matchResultTile.matchType == MatchType.Bomb) {
			radius = 2;
		}
		for (int x = tilePoint.x - radius; x <= tilePoint.x + radius; x++) {
			for (int y = tilePoint.y - radius; y <= tilePoint.y + radius; y++) {
				MatchResultTile currentMatchResultTile = GetMatchResultTile(x, y, true);
				if (currentMatchResultTile != null) {
					if (currentMatchResultTile.newTileLevel != TileLevel.Match4) {
						currentMatchResultTile.matchType = MatchType.Bomb;
						currentMatchResultTile.resultId = currentResultId;
						QueueSpecialTile(x, y, tiles, currentMatchResultTile, toTriggerTiles, newToTriggerTiles);
					}
				}
			}
		}
	}

	/// <summary>
	/// Queues a cell for the next wave only if its board tile is special, it has not fired yet, and
	/// it is not already in this wave or the next, so each point has at most one entry.
	/// </summary>
	void QueueSpecialTile(int x, int y, Tile[,] tiles, MatchResultTile matchResultTile, Dictionary<TilePoint, bool> toTriggerTiles, Dictionary<TilePoint, bool> newToTriggerTiles) {
		TilePoint tilePoint = new TilePoint(x, y);
		if ((tiles[x, y].tileLevel != TileLevel.Empty && !(tiles[x, y].tileLevel == TileLevel.Normal && tiles[x, y].tileType != TileType.Bomb)) && !matchResultTile.isTriggered && !toTriggerTiles.ContainsKey(tilePoint) && !newToTriggerTiles.ContainsKey(tilePoint)) {
			newToTriggerTiles.Add(tilePoint, true);
		}
	}

	/// <summary>
	/// Returns the cell's entry, creating it when createIfEmpty is set. Points off the board always
	/// give null, which the bomb blast relies on.
	/// </summary>
	MatchResultTile GetMatchResultTile(int x, int y, bool createIfEmpty) {
		MatchResultTile result = null;
		if (x >= 0 && x < GameState.TILE_WIDTH && y >= 0 && y < GameState.TILE_HEIGHT) {
			if (matchResult.matchResultTiles[x, y] != null) {
				result = matchResult.matchResultTiles[x, y];
			} else {
				if (createIfEmpty) {
					result = new MatchResultTile();
					matchResult.matchResultTiles[x, y] = result;
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Builds matches from every tagged cell, keyed by the last group id the cell got; cells are
	/// added column by column, x first, then y within each column.
	/// </summary>
	void GroupMatchResults() {
		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				MatchResultTile matchResultTile = GetMatchResultTile(x, y, false);
				if (matchResultTile != null) {
					if (!matchResult.matches.ContainsKey(matchResultTile.resultId)) {
						matchResult.matches[matchResultTile.resultId] = new List<TilePoint>();
					}
					matchResult.matches[matchResultTile.resultId].Add(new TilePoint(x, y));
				}
			}
		}
	}
}
