/// <summary>
/// Kinds of friend chat messages. Numbering starts at 1, so a zeroed value matches no member.
/// </summary>
public enum MessageDataType
{
    ROADBLOCK_REQUEST = 1,
    ROADBLOCK_ACCEPT,
    ENERGY_REQUEST,
    ENERGY_ACCEPT,
    GIVE_DIAMONDS,
    GIVE_COINS,
    /// <summary>
    /// Ranking prizes come in first-to-third variants, diamonds before coins.
    /// </summary>
    RANKING_FIRST_PRIZE_DIAMOND,
    RANKING_SECOND_PRIZE_DIAMOND,
    RANKING_THIRD_PRIZE_DIAMOND,
    RANKING_FIRST_PRIZE_COIN,
    RANKING_SECOND_PRIZE_COIN,
    RANKING_THIRD_PRIZE_COIN
}
