/*
 * Keeps up to m_MaxDogs dog objects in a fixed array created in Start. AddDog fills the first
 * empty slot, and CountDogs recounts non-null slots into m_NumDogs.
 */
using UnityEngine;

public class C_DogOwner : MonoBehaviour {
    public GameObject[] m_pDogs;
    public int m_NumDogs;
    public int m_MaxDogs = 2;
    public int m_Priority;

    void Start() {
        m_pDogs = new GameObject[m_MaxDogs];
        m_NumDogs = 0;
    }


    void Update() {
	
    }

    public int CountDogs() {
        // A zero-length array reports 99 rather than 0.
        if (m_pDogs.Length <= 0) {
            return (99); //No dogs
        }
        //Count dogs
        m_NumDogs = 0;
        for (int i = 0; i < m_MaxDogs; i++) {
            // Unity treats destroyed objects as equal to null, so a dead dog's slot counts as free
            // again.
            if (m_pDogs[i] != null) {
                m_NumDogs++;
            }
        }
        return m_NumDogs;
    }

    public bool AddDog(GameObject newdog) {
        for (int i = 0; i < m_MaxDogs; i++) { //Find first open slot
            if (m_pDogs[i] == null) {
                m_pDogs[i] = newdog;
                CountDogs();
                return true;
            }
        }
        // Every slot is taken, so the dog is rejected; the count is still refreshed.
        CountDogs();
        return false;
    }
}
