using UnityEngine;

/// <summary>
/// Debug arrow of the AI visualiser: a line from this object along vector, which ShipAI sets each
/// frame (intercept, avoidance, steering).
/// </summary>
public class VectorVisualizer : MonoBehaviour {

	public Vector3 vector;
	public LineRenderer lineRenderer;

	void Awake() {
		if (lineRenderer == null) {
			lineRenderer = GetComponent<LineRenderer>();
		}
	}

	void LateUpdate() {
		if (lineRenderer != null) {
			lineRenderer.SetPosition(0, transform.position);
			lineRenderer.SetPosition(1, transform.position + vector);
		}
	}
}
