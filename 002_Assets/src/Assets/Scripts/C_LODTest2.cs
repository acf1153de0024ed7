/*
 * At start, adds a single-level LODGroup for this object's own renderer, then draws GUI buttons
 * that toggle the group or force a LOD level. ForceLOD(-1) hands level selection back to the
 * group.
 */
using UnityEngine;

public class C_LODTest2 : MonoBehaviour
{
    public  LODGroup  group;
    
    
    void Start ()
    {
        group = gameObject.AddComponent<LODGroup>();
        LOD[] t_lodArray = new LOD[1];
        Renderer[] t_rendArray = new Renderer[1];
      
        t_rendArray[0] = gameObject.renderer;
        // With only one level, the renderer is culled once its relative screen height falls below
        // 0.05.
        t_lodArray[0] = new LOD(0.05f, t_rendArray);
        group.SetLODS(t_lodArray);
        
        group.RecalculateBounds();       
    }
    
    void OnGUI()
    {
        if( GUILayout.Button("Enable / Disable") )
            group.enabled = !group.enabled;
        if( GUILayout.Button("Default") )
            group.ForceLOD(-1);
        if( GUILayout.Button("力量 0") )
            group.ForceLOD(0);
        if( GUILayout.Button("力量 1") )
            group.ForceLOD(1);
        if( GUILayout.Button("力量 2") )
            group.ForceLOD(2);
        if( GUILayout.Button("力量 3") )
            group.ForceLOD(3);
        if( GUILayout.Button("力量 4") )
            group.ForceLOD(4);
        if( GUILayout.Button("力量 5") )
            group.ForceLOD(5);
        if( GUILayout.Button("力量 6") )
            group.ForceLOD(6);
    }
}
