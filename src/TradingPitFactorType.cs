/// <summary>
/// The game_basic factors of the market (the trading pit): the bounds of a listing's unit price
/// and quantity, and the default markup on the NPC price in ten-thousandths.
/// </summary>
public enum TradingPitFactorType
{
    SINGLE_PRICE_MIN = GAME_BASIC_FACTOR.TRADE_FAIR_MIN_UNIT_PRICE,
    SINGLE_PRICE_MAX = GAME_BASIC_FACTOR.TRADE_FAIR_MAX_UNIT_PRICE,
    SINGLE_QTY_MIN = GAME_BASIC_FACTOR.TRADE_FAIR_MIN_PACK_NUM,
    SINGLE_QTY_MAX = GAME_BASIC_FACTOR.TRADE_FAIR_MAX_PACK_NUM,
    SELL_DEF = GAME_BASIC_FACTOR.TRADE_FAIR_SUGGEST_PRICE_RATIO,
}
