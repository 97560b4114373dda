/// <summary>
/// A component of a pooled object that resets itself when the pool hands the object out again.
/// </summary>
public interface IPoolableComponent
{
    void Recommission();
}
