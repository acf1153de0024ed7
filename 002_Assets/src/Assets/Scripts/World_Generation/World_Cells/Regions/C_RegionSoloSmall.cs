/*
 * Places one unique small building in a region and may dress it. Init reads the island's biome,
 * PickSoloBuilding chooses an unplaced prefab that fits and records it in the manager's
 * small-building list, and the prefab is dropped at the centre with a random yaw. Its
 * C_SoloBuildingSize then decides whether MakeGarden adds walls, trees and a painted square, and
 * whether a bonfire goes at the yaw-rotated fire offset.
 */
using UnityEngine;

public class C_RegionSoloSmall : C_RegionBase {

    public int m_WhichBuilding;
    public int m_WhichBiome;
    public C_RegionSoloSmall()
    {

    }
	public override void Init (int ID) 
    {
        base.Init(ID);

        m_WhichBuilding=0;
        m_WhichBiome=0;
        m_WhichBiome=C_ChangeIslands.m_Instance.m_IslandTemplateData.m_BiomeType;

        m_WhichBuilding=PickSoloBuilding();

        Vector3  propSize=new Vector3(1,1,1);
        Vector3 middle=m_Data.m_Centre;

        Vector3 islandeular=new Vector3(1,Random.Range(0,360.0f),1);
        GameObject tobby;
        tobby=DropProp(m_WhichBuilding,middle,islandeular,propSize,-1);

        // This is the prefab's component, so after a failed pick it holds prefab 0's settings.
        C_SoloBuildingSize tSBS=m_pPropPrefabs[m_WhichBuilding].GetComponent<C_SoloBuildingSize>();

        Debug.Log("单独建筑为"+m_pPropPrefabs[m_WhichBuilding].name);
        if(tSBS.m_GardenType>0)
        {
            MakeGarden(islandeular.y);
        }
        if(tSBS.m_FireOffset.y>0)
        {
            Vector3 fireOffset=tSBS.m_FireOffset;
            // Rotating by the same yaw keeps the fire at its fixed spot relative to the building.
            fireOffset=Quaternion.Euler(0,islandeular.y,0)*fireOffset;
            SetBonfire(middle+fireOffset);
        }
        

	}
    public void SetBonfire(Vector3 firePos)
    {
        Debug.Log("有篝火，因此我放下");
        // The fire is snapped to the ground and is refused with a log when the result is below
        // height 1.
        firePos=DropPointToground(firePos);
        if(firePos.y <1)
        {
            Debug.Log("生火位置"+firePos+"太低了"+firePos.y);
            return ;
        }
        //生火
        DropProp(30,firePos,Vector3.zero,Vector3.one,-1);

        Debug.Log("生火位置"+firePos+"现在处在"+firePos.y);
    }

    public void MakeGarden(float angle)
    {
        //这个地块是什么类型的，分别是0到4的数字
        float tGardenTile=Random.Range(0,5);
        int gardenModel=0;
        Vector3 stepA;
        Vector3 stepB;
        Vector3 stepC;
        Vector3 stepD;

        int mapSize=(int)C_WorldGraph.m_Instance.m_BoundarySize;

        // For an m_MinSize of 10 the radius is 5+11 = 16 units from m_Centre.
        float hightoffEarth=m_pPropPrefabs[m_WhichBuilding].GetComponent<C_SoloBuildingSize>().m_MinSize/2;
        
        //这是地块和中心的距离
        float gardenRadius=hightoffEarth+11;

        //pi/2
        float pi_half=Mathf.PI/2;
        
        //本来是要搞个多边形的，但是暂且使用菱形
        Vector3 middle=m_Data.m_TrueCentre;
        stepD=middle;
        stepC=middle;
        stepB=middle;
        stepA=middle;

        // After the 45° shift the corners sit at yaw+45, +135, +225 and +315 degrees, a square
        // turned against the building.
        angle+=45;
        angle*=Mathf.PI/180;

        // Each corner is written as an offset, and m_Centre is added below, so only y comes from
        // m_TrueCentre and the later calls ignore it.
        stepA.x=gardenRadius*(Mathf.Sin(angle));
        stepA.z=gardenRadius*(Mathf.Cos(angle));

        stepB.x=gardenRadius*(Mathf.Sin(angle+pi_half));
        stepB.z=gardenRadius*(Mathf.Cos(angle+pi_half));

        stepC.x=gardenRadius*(Mathf.Sin(angle+pi_half+pi_half));
        stepC.z=gardenRadius*(Mathf.Cos(angle+pi_half+pi_half));
        
        stepD.x=gardenRadius*(Mathf.Sin(angle-pi_half));
        stepD.z=gardenRadius*(Mathf.Cos(angle-pi_half));

        stepA+=m_Data.m_Centre;
        stepB+=m_Data.m_Centre;
        stepC+=m_Data.m_Centre;
        stepD+=m_Data.m_Centre;

        // Each side has about a 69% chance (values 31 to 99) and slopes from height 1 at its first
        // corner to 0 at the next.
        if(Random.Range(0,100)>30)
        {
            C_WorldPropTools.m_Instance.DropWallSection
                (new Vector3(stepA.x,1,stepA.z),new Vector3(stepB.x,0,stepB.z),
                Random.Range(0,0.5f),this.gameObject,gardenModel,true);
        }
        if(Random.Range(0,100)>30)
        {
            C_WorldPropTools.m_Instance.DropWallSection
                (new Vector3(stepB.x,1,stepB.z),new Vector3(stepC.x,0,stepC.z),
                Random.Range(0,0.5f),this.gameObject,gardenModel,true);
        }
        if(Random.Range(0,100)>30)
        {
            C_WorldPropTools.m_Instance.DropWallSection
                (new Vector3(stepC.x,1,stepC.z),new Vector3(stepD.x,0,stepD.z),
                Random.Range(0,0.5f),this.gameObject,gardenModel,true);
        }      
        if(Random.Range(0,100)>30)
        {
            C_WorldPropTools.m_Instance.DropWallSection
                (new Vector3(stepD.x,1,stepD.z),new Vector3(stepA.x,0,stepA.z),
                Random.Range(0,0.5f),this.gameObject,gardenModel,true);
        }

        DropGardenItems(m_Data.m_Centre);

        // Two triangles, A-B-C and A-C-D, paint the whole square with one tile value.
        C_WorldMaps.m_Instance.Draw_Gouraud_Triangle(2,  mapSize,mapSize,mapSize,
	            (int)stepA.x,(int)stepA.z,tGardenTile,tGardenTile,tGardenTile, 
	            (int)stepB.x,(int)stepB.z,tGardenTile,tGardenTile,tGardenTile, 
	            (int)stepC.x,(int)stepC.z,tGardenTile,tGardenTile,tGardenTile);
        
        C_WorldMaps.m_Instance.Draw_Gouraud_Triangle(2,  mapSize,mapSize,mapSize,
	            (int)stepA.x,(int)stepA.z,tGardenTile,tGardenTile,tGardenTile, 
	            (int)stepC.x,(int)stepC.z,tGardenTile,tGardenTile,tGardenTile, 
	            (int)stepD.x,(int)stepD.z,tGardenTile,tGardenTile,tGardenTile);
        
    }      

    public void DropGardenItems(Vector3 centrepos)
    {
        // The full m_MinSize is used here, so trees sit m_MinSize+10 plus up to m_MinSize/2 out,
        // which is 20 to 25 units for a size of 10.
        float GARDENWIDTH=m_pPropPrefabs[m_WhichBuilding].GetComponent<C_SoloBuildingSize>().m_MinSize;
        float SPIRALARMDIST=0;
        float STARDIST=GARDENWIDTH+10;
        float STARDIST2=GARDENWIDTH/2;
        
        float STARSPIRALLENGTH=2*Mathf.PI;
        // The base step is 2π/6 to 2π/8, and each loop adds one to two steps, which gives about 3
        // to 8 trees.
        float STARSPIRALDIST=STARSPIRALLENGTH/(6+Random.Range(0,3));
            
        int treetype=0;
        Vector3 pos;
        Vector3 propSize=new Vector3(1,1,1);
        for(float i=0;i<2*Mathf.PI;i+=(STARSPIRALDIST+Random.Range(0,STARSPIRALDIST)))
        {
            treetype=Random.Range(25,29);

            Vector3 tscale;
            float distance=STARDIST+Random.Range(0,STARDIST2);
            pos=centrepos;
            pos.x+=distance*Mathf.Sin(i+SPIRALARMDIST);
            pos.z+=distance*Mathf.Cos(i);

            int splatval=(int)C_WorldMaps.m_Instance.m_Data.m_RegionArray.Read((int)pos.x,(int)pos.z);
            // Trees from prefabs 25 to 28 go only on this region's map area and never on splat
            // value 5.
            if(splatval == m_Data.m_RegionID)
            {
                int r=(int)C_WorldMaps.m_Instance.m_Data.m_SplatArray.Read((int)pos.x,(int)pos.z);
                if(r==5)
                {
                    continue;
                }
                else
                {
                    tscale=new Vector3(0,Random.Range(0,360),0); 

                    DropProp(treetype,pos,tscale,propSize,-1);
                }

            }
            

        }
    }
    /// <summary>
    /// Tries up to 20 random indices from 1+5×biome to 4+5×biome, accepting one that is unplaced in
    /// the small list and whose half m_MinSize is below the region's m_MinRadius. It returns 0
    /// unmarked if none fits.
    /// </summary>
    public int PickSoloBuilding()
    {
        bool flag=false;

        
        int whichbuilding=1+ m_WhichBiome*5;
        int tally=0;
        float buildingRadius;
        while(!flag)
        {
            tally++;
            if(tally >20)
            {
                //No building can be found
                return 0;
            }
            int mod=1+m_WhichBiome*5;
            whichbuilding=Random.Range(mod,mod+4);
            // m_SoloSmallBuildingsPlaced is separate from m_SoloBuildingsPlaced, so an index used
            // by a large solo region can still be picked here.
            if(C_RegionManager.m_Instance.m_SoloSmallBuildingsPlaced[whichbuilding] ==false )
            {
                buildingRadius=m_pPropPrefabs[whichbuilding].GetComponent<C_SoloBuildingSize>().m_MinSize/2;

                if(m_Data.m_MinRadius > buildingRadius)
                {
                    flag=true;
                }
            }
        }
        
        // Recording the pick stops other small regions from reusing this building.
        C_RegionManager.m_Instance.m_SoloSmallBuildingsPlaced[whichbuilding]=true;
        if(C_SaveManager.m_Instance.IsVerbose())
        {
            Debug.Log("放置单独预设，适合"+whichbuilding);
        }
        return whichbuilding;
    }
}
