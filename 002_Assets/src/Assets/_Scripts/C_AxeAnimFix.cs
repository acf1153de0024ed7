/*
 * Returns the local rotation to zero whenever this component is disabled.
 */
using UnityEngine;

public class C_AxeAnimFix : MonoBehaviour {

	void OnDisable(){
		transform.localEulerAngles = Vector3.zero;
	}	
}
