/*
 * Opens and closes the credits modal through MetaUIManager with matching UI sounds, looking up the
 * ModalDialogue on the same object once and caching it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreditsMenu : MonoBehaviour
{
	private ModalDialogue _modal;
	public ModalDialogue Modal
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


	public void Open()
	{
		MetaUIManager.OpenModal(Modal);
		SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);
	}

	public void Close()
	{
		MetaUIManager.CloseModal(Modal);
		SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);
	}
}
