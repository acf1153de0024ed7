/*
 * At start, copies the position and rotation of one randomly picked CamPositions entry onto Cam,
 * with each entry equally likely.
 */
using UnityEngine;

public class C_MainMenuCamPositioner : MonoBehaviour
{
    public  GameObject Cam;
    public  GameObject[] CamPositions;
    
    void Start()
    {
        GameObject useprefab = CamPositions[Random.Range(0,CamPositions.Length)];
        Cam.transform.position = useprefab.transform.position;
        Cam.transform.rotation = useprefab.transform.rotation;
        
    }
}
