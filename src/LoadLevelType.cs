/// <summary>
/// Three kinds of level load request: CREATE, LOAD or RELOAD.
/// </summary>
public enum LoadLevelType
{
    CREATE,
    LOAD,
    RELOAD
}
