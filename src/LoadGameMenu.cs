/*
 * Lists saved games in a modal, newest first, with one row per save cloned from a hidden template
 * row in the container. The player can load the selected save, or delete every row whose delete
 * toggle is on after a confirmation. Rows reach back through their loadGameMenu reference. The
 * Selection property keeps at most one row highlighted and enables the load button only while a
 * row is selected.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadGameMenu : MonoBehaviour
{
	public TextMeshProUGUI text;
	public RectTransform selectionContainer;
    public Button loadButton;

	/// <summary>
	/// Template row, taken as the first LoadGameSelection under the container on the first Open. It
	/// is only hidden, never destroyed, so later opens can still clone it.
	/// </summary>
	private LoadGameSelection selectionPrototype;

	private List<LoadGameSelection> selections;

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

	private LoadGameSelection _selection;
	public LoadGameSelection Selection
	{
		get { return _selection;  }
		set
		{
			if (_selection != null)
			{
				_selection.IsSelected = false;
			}
			_selection = value;
			if (_selection != null)
			{
				_selection.IsSelected = true;
			}

            if (_selection == null)
            {
                loadButton.interactable = false;
            }
            else
            {
                loadButton.interactable = true;
            }
		}
	}
	
	public void Open()
	{
		MetaUIManager.OpenModal(Modal);
		SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);

		var gameSaves = MetaManager.GetGameSaves();
		// Compares y to x so larger timestamps come first; saves stamped 5 and 9 list as 9, then
		// 5.
		gameSaves.Sort((x, y) => y.timestamp.CompareTo(x.timestamp));

		selections = new List<LoadGameSelection>();
		if (selectionPrototype == null)
		{
			selectionPrototype = selectionContainer.GetComponentInChildren<LoadGameSelection>();
		}

		// Delete all other children in container.
		foreach (Transform child in selectionContainer)
		{
			// Every row except the template is removed, so reopening doesn't stack rows from the
			// previous open.
			if (child != null && child.gameObject != selectionPrototype.gameObject)
			{
				Destroy(child.gameObject);
			}
		}

		selectionPrototype.gameObject.SetActive(false);

		foreach (var meta in gameSaves)
		{
			LoadGameSelection selection = Instantiate(selectionPrototype, selectionContainer, false);
			selection.loadGameMenu = this;
			selection.gameObject.SetActive(true);
			selection.SaveMeta = meta;
			selection.IsSelected = false;
			selections.Add(selection);
		}
		// The new rows start unselected, so loading stays disabled until a row sets Selection.
		loadButton.interactable = false;
	}

	public void Close()
	{
		MetaUIManager.CloseModal(Modal);
		SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);
	}

	public void LoadGame()
	{
		string slotId = Selection.SaveMeta.slotId;
		var data = MetaManager.GetSaveData(slotId);
		if (data != null)
		{
			// Listeners are cleared first, so nothing subscribed to the modal's close completion
			// runs when it closes to enter the game.
			Modal.onCloseComplete.RemoveAllListeners();
			MetaManager.EnterGame(data);
			Close();
		}
		else
		{
			text.text = "Failed to load game '" + slotId + "'";
		}
	}

	public void DeleteSelected()
	{
		ConfirmationDialogue dialogue = MetaUIManager.ShowConfirmation("Are you sure you want to delete the selected saves? This action cannot be undone.", "Delete Saves?");
		// Nothing is deleted unless the dialogue confirms. DeleteConfirmed ignores Selection and
		// acts on every row whose delete toggle is on.
		dialogue.onConfirm = DeleteConfirmed;
	}

	void DeleteConfirmed()
	{
		foreach (LoadGameSelection selectable in selections)
		{
			if (selectable == null)
			{
				continue;
			}
			if (selectable.deleteToggle.isOn)
			{
				Debug.Log("Deleting " + selectable.SaveMeta.slotId);
				MetaManager.DeleteSave(selectable.SaveMeta.slotId);
				// A deleted row that is also selected is cleared, which turns the load button off
				// so LoadGame can't reach the removed save.
				if (selectable == Selection)
				{
					Selection = null;
				}

				Destroy(selectable.gameObject);
			}
		}

		selections.RemoveAll(item => item == null);
	}
}
