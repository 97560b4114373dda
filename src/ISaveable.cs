/// <summary>
/// Something whose state is saved as a T and restored from it.
/// </summary>
public interface ISaveable<T>
{
    T GetSaveData();
    void LoadFromData(T data);
}
