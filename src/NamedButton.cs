/// <summary>
/// UI buttons that mission nodes address by name through GameUIManager.GetNamedButton.
/// </summary>
public enum NamedButton
{
    COMMANDER_BUTTON = 0,
}
