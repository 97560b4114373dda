/// <summary>
/// Something that gives the text the tooltip display shows.
/// </summary>
public interface ITooltipSource
{
    string Text { get; }
}
