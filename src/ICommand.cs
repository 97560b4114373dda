/// <summary>
/// A course of action an AI ship weighs; ShipAI follows the command with the highest value.
/// </summary>
public interface ICommand
{
    float Value { get; }
}
