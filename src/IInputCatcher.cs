/// <summary>
/// Something that takes the mouse away from the game world while it wants it (the map, UI panels);
/// catchers register with GameUIManager.
/// </summary>
public interface IInputCatcher
{
    bool CatchesMouse { get; }
}
