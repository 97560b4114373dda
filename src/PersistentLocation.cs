/// <summary>
/// A fixed place in a sector (an artifact, a marker) that is saved with no state of its own beyond the
/// common persistent data: position, discovery and flags.
/// </summary>
public class PersistentLocation : PersistentObject
{
}
