
/// <summary>
/// Abstract IGameData base; each subclass parses the raw data object passed to its constructor
/// itself.
/// </summary>
public abstract class BaseGameData: IGameData
{
    public abstract void SynchroWithPrefs(bool copyFromPrefs);

    public abstract object ObjectToSerialize();

    public BaseGameData(object data)
    {
    }
}
