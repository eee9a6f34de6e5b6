/// <summary>
/// How a gun reloads: GROUP puts in the whole magazine at once, SEQUENTIAL one round at a time.
/// </summary>
public enum RELOADTYPE
{
    GROUP,
    SEQUENTIAL
}
