public enum Difficulty
{
    I,
    II,
    III,
    IV,
    V,
    VI,
    BoosterA,
    BoosterB
}
