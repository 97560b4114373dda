/// <summary>
/// Four visibility modes valued 0 to 3; a default UIVisibility is OnlyDuringContent.
/// </summary>
public enum UIVisibility
{
    OnlyDuringContent = 0,
    UntilSuperceded = 1,
    AlwaysOnceShown = 2,
    AlwaysFromStart = 3,
}
