/// <summary>
/// A ranking prize: its type ("diam" or "coin") and amount.
/// </summary>
public class RankingRewardData {
	public string type;
	public int amount;

	public RankingRewardData(string type, int amount) {
		this.type = type;
		this.amount = amount;
	}
}
