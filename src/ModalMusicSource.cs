/*
 * Music source whose claim follows the ModalDialogue on the same object: it reports openPriority
 * while the dialogue is open and 0 otherwise.
 */
using UnityEngine;

public class ModalMusicSource : MusicStateSource
{
    private ModalDialogue _modal;

    public float openPriority = 1f;

    private ModalDialogue ModalDialogue
    {
        get
        {
            if (_modal == null)
            {
                _modal = GetComponent<ModalDialogue>();
            }

            return _modal;
        }
    }

    public override float Priority
    {
        get
        {
            if (ModalDialogue.IsOpen)
            {
                return openPriority;
            }
            else
            {
                return 0f;
            }
        }
    }
}
