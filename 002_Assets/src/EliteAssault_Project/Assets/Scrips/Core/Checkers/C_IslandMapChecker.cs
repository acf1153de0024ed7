/*
 * On Start, spawns the island map holder and map image prefabs, but only when no object with the
 * matching name exists yet. Each clone is then renamed to that name, so later checks find it and
 * skip spawning again.
 */
using UnityEngine;

public class C_IslandMapChecker : MonoBehaviour
{
    public GameObject m_pIslandMapHolder;
    public GameObject m_pIslandMapImage;

    void Start()
    {
        if (GameObject.Find("P_IslandMapHolder") == null)
        {
            GameObject GO = Instantiate(m_pIslandMapHolder, Vector3.zero, Quaternion.identity) as GameObject;
            GO.name = "P_IslandMapHolder";
        }

        if (GameObject.Find("m_pIslandMapImage") == null)
        {
            GameObject GO = Instantiate(m_pIslandMapImage, new Vector3(-500.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
            GO.name = "m_pIslandMapImage";
        }
    }
}
