/*
 * Spawns the P_Persist prefab on Start unless one already exists, and renames the clone so the
 * lookup matches.
 */
using UnityEngine;

public class C_PersistChecker : MonoBehaviour
{
    public GameObject m_pPersist;
    // 调用预制体P_Persist
    void Start()
    {
        if (GameObject.Find("P_Persist") == null)
        {
            GameObject GO = Instantiate(m_pPersist, Vector3.zero, Quaternion.identity) as GameObject;
            GO.name = "P_Persist";
        }
    }
}
