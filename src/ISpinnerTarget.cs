/// <summary>
/// A value a SpinnerButton steps up or down.
/// </summary>
public interface ISpinnerTarget
{
    void Increment(int amount);
}
