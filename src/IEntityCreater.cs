/// <summary>
/// Creates its entity on demand, for example when the breakable object holding it breaks.
/// </summary>
public interface IEntityCreater
{
    void Create(int ownerID = 0);
}
