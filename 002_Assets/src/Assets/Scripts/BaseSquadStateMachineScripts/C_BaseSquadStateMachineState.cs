/*
 * Abstract base for squad states on a MonoBehaviour target: by default Act returns null, Enter
 * logs the entry, Exit does nothing.
 */
using UnityEngine;

public abstract class C_BaseSquadStateMachineState<T> : MonoBehaviour where T : MonoBehaviour {
  public abstract string Name { get; }
  public virtual void Enter (T target) {
    Debug.Log (string.Format ("{0}:进入{1}的状态.", gameObject.name, GetType ().Name));
  }
  public virtual void Exit (T target) {}
  public virtual C_BaseSquadStateMachineState<T> Act (T target) {
    return null;
  }
}
