/*
 * Component whose only callback, OnDisable, is empty, so it has no effect.
 */
using UnityEngine;

public class C_AxeAnimStopper : MonoBehaviour
{
    void OnDisable()
    {
    }
}
