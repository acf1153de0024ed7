/*
 * When 0 or 1 is pressed, spawns m_numObjects prefab instances under this object, each at a random
 * whole x from -100 to 99, and gives each a one-level LODGroup. Drop receives the pressed key as
 * its flag.
 */
using System;
using UnityEngine;

public class C_LODTester : MonoBehaviour
{
    public  GameObject  m_pPrefab;
    public  GameObject  m_pPrefab2;
    public  int         m_numObjects;
    
    // Use this for initialization
    void Start () 
    {
        
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 500, 20), "0-build unstatic, 1-build static");
    }
    
    // Update is called once per frame
    void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            Drop(false);
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Drop(true);
        }
    }

    void    Drop(bool isStatic)
    {
        GameObject temp;
        Vector3 pos;
        for (int p = 0; p < m_numObjects; p++)
        {
            pos = new Vector3(UnityEngine.Random.Range(-100, 100), 0.0f, 0.0f);
            // Values 51 to 99 pass, so m_pPrefab is chosen 49 times in 100.
            if (UnityEngine.Random.Range(0, 100) > 50)
            {
                temp = Instantiate(m_pPrefab, pos, Quaternion.identity) as GameObject;
            }
            else
            {
                temp = Instantiate(m_pPrefab2, pos, Quaternion.identity) as GameObject;
            }
            temp.transform.parent = transform;
            LODGroup t_lodgroup = temp.AddComponent<LODGroup>();
            LOD[] t_lodArray = new LOD[1];
            Renderer[] t_rendArray = new Renderer[1];

            t_rendArray[0] = temp.renderer;
            t_lodArray[0] = new LOD(0.0086f, t_rendArray);
            t_lodgroup.SetLODS(t_lodArray);
            t_lodgroup.RecalculateBounds();
            // This is set after RecalculateBounds, so the fixed size of 1 replaces the computed
            // one.
            t_lodgroup.size = 1.0f;
        }
    }
}
