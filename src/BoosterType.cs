/// <summary>
/// Four booster kinds, told apart only by their number, BOOSTER1 to BOOSTER4.
/// </summary>
public enum BoosterType
{
    BOOSTER1,
    BOOSTER2,
    BOOSTER3,
    BOOSTER4
}
