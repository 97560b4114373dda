/*
 * One row in the load-game list. Assigning SaveMeta fills the preview image and the name, version
 * and date labels. IsSelected shows or hides the highlight background, and a click reports the row
 * to loadGameMenu as its selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadGameSelection : MonoBehaviour
{
	public Image saveHintImage;
	public TextMeshProUGUI saveName;
	public TextMeshProUGUI saveDate;
	public TextMeshProUGUI saveVersion;
	public Image background;
	public Toggle deleteToggle;
	public LoadGameMenu loadGameMenu;

	private Button _button;
	private SaveMeta _saveMeta;

	public bool IsSelected {
		set {
			background.gameObject.SetActive (value);
		}
	}

	private Button Button {
		get {
			if (_button == null) {
				_button = GetComponent<Button> ();
			}

			return _button;
		}
	}

	public SaveMeta SaveMeta {
		get {
			return _saveMeta;
		}

		set {
			_saveMeta = value;
			// With no hint image name, the image object keeps its previous active state; with a
			// name that resolves to no sprite, it is hidden.
			if (!string.IsNullOrEmpty (_saveMeta.saveHintImage)) {
				Sprite image = AssetManager.GetSprite (_saveMeta.saveHintImage);
				if (image == null) {
					saveHintImage.gameObject.SetActive (false);
				} else {
					saveHintImage.gameObject.SetActive (true);
				}
				saveHintImage.sprite = AssetManager.GetSprite (_saveMeta.saveHintImage);
			}
			saveName.text = _saveMeta.saveName;
			saveVersion.text = _saveMeta.gameVersion;
			// timestamp is read as DateTime ticks and shown as month.day hour:minute inside a
			// monospace tag.
			System.DateTime saveTimestamp = new System.DateTime (_saveMeta.timestamp);
			saveDate.text = "<mspace=2em>" + saveTimestamp.ToString ("MM.dd HH:mm") + "</mspace>";
		}
	}

	public void OnClick() {
		loadGameMenu.Selection = this;
	}
}
