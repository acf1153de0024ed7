/*
 * Base for states in a priority state machine whose owner is a MonoBehaviour of type T. Subclasses
 * give a name, priority and activation wish, and Enter, Exit and Act are optional hooks.
 */
using UnityEngine;

public abstract class C_BasePriorityStateMachineState<T> : MonoBehaviour where T : MonoBehaviour {
	public C_ViewAndMotion m_ViewAndMotion;
	
	public abstract string StateName {
		get;
	}
	
	public abstract int Priority {
		get;
	}
	
	public abstract bool WantsToBeActive {
		get;
	}
	
	public virtual void Enter( T target, string fromWhichState ) {
		
	}
	
	public virtual void Exit( T target, string toWhichState ) {
		
	}
	
	public virtual void Act( T target ) {
		
	}
	
	public virtual void InternalDrawGizmosSelected() {
		
	}
}
