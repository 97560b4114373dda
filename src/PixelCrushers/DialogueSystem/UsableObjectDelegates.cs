/*
 * Declares callback signatures that each receive the Usable being selected or deselected.
 */
namespace PixelCrushers.DialogueSystem
{
    public delegate void DeselectedUsableObjectDelegate(Usable usable);

    public delegate void SelectedUsableObjectDelegate(Usable usable);
}
