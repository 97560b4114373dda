/// <summary>
/// A component of a persistent object whose state is saved with the object's data.
/// </summary>
public interface IPersistentComponent
{
    object GetSaveData();
    void LoadFromData(object data);
}
