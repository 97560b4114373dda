using UnityEngine;

/// <summary>
/// Holds no behaviour; the component does nothing.
/// </summary>
public class EnergyDrop : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
