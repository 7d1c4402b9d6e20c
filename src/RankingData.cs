/// <summary>
/// One row of the friends ranking: the player's id and score, and the name and picture filled in
/// later.
/// </summary>
public class RankingData {
	public string id;
	public int score;
	public string name;
	public string pictureURL;

	public RankingData(string id, int score) {
		this.id = id;
		this.score = score;
	}
}
