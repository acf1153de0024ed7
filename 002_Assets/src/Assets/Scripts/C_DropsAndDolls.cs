/*
 * Base class whose first Awake creates two static root objects that every subclass instance shares
 * as parents for ragdolls and dropped items.
 */
using UnityEngine;

// Base class for scripts handling dolls and corpses
public class C_DropsAndDolls : MonoBehaviour {
	
	protected static Transform _ragdollParent;
	protected static Transform _dropsParent;

	
	void Awake () {
		if (_ragdollParent == null) {
			if (_ragdollParent == null) {
				_ragdollParent = new GameObject("__Ragdolls").transform;
			}
			if (_dropsParent == null) {
				_dropsParent = new GameObject("__DroppedItems").transform;
			}
		}
	}
}
