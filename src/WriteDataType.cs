/// <summary>
/// Which group of data to write: one of five, or All.
/// </summary>
public enum WriteDataType
{
    General,
    Gameplay,
    Level,
    IAP,
    Setting,
    All
}
