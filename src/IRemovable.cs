/// <summary>
/// A spawned obstacle that can be taken off its floor.
/// </summary>
public interface IRemovable
{
    void Remove();
}
