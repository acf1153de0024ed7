using UnityEngine;

/// <summary>
/// Marker only: a raycast hit on an object carrying it opens the player's inventory view.
/// </summary>
public class C_Interactive : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
