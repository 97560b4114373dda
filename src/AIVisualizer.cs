/*
 * Shows an AI command's text in the UI and destroys its own object once its ShipAI is gone.
 */
using UnityEngine;
using TMPro;

public class AIVisualizer: MonoBehaviour {

	public VectorVisualizer intercept;
	public VectorVisualizer avoidance;
	public VectorVisualizer steering;
	public TextMeshProUGUI commandText;
	public TextMeshProUGUI commandValues;
	public ShipAI ai;

	public ICommand Command {
		set {
			commandText.text = value.ToString();
		}
	}

	void Update() {
		// Unity's null overload makes this true for a destroyed ShipAI too.
		if(ai == null) {
			Destroy(gameObject);
		}
	}
}
