/*
 * Builds the terrain maps for a world of Voronoi cells as square arrays of side m_Dim: height,
 * splat type, nearest-cell region, and a per-cell value that rises towards cell centres.
 * Draw_Gouraud_Triangle rasterises each cell as a fan of triangles, and later passes derive splat
 * types from height and slope, then detail densities from splat and region type. Init must run
 * first, region and Voronoi arrays before heights, heights before splat (which reads m_MaxHeight),
 * and heights must be on the terrain before RegenerateDetailArray samples it. ReAssignMaps and
 * RegenerateDetailArray write to the active terrain, and ShowMap previews one array on a texture.
 */
using UnityEngine;

/// <summary>
/// One int grid per terrain detail prototype, in the form TerrainData.SetDetailLayer takes. Each
/// cell is the amount of that detail to place there.
/// </summary>
public struct S_DetailLayer {
	public int[,] detail;	

	public S_DetailLayer(int dim)
	{
		// A new int array starts at zero everywhere, so any cell no rule writes gets none of this
		// detail.
		detail = new int[dim,dim];
	}
}

public class C_WorldMaps : MonoBehaviour {
	
	public C_WorldMapsData m_Data;
	/// <summary>
	/// One entry per detail prototype on the terrain, rebuilt from scratch by each
	/// RegenerateDetailArray call.
	/// </summary>
	public S_DetailLayer[]	m_DetailLayers;

	/// <summary>
	/// Side length of every map array, of the preview texture and of the terrain resolutions, set
	/// in Init.
	/// </summary>
	public int m_Dim;

	/// <summary>
	/// Highest height reached after noise in RegenerateHeightArray. RegenerateSplatArray builds its
	/// bands from it. Only Init resets it, so repeated height passes can only raise it.
	/// </summary>
	public float	m_MaxHeight;

	/// <summary>
	/// Points at the instance that ran Awake most recently. This class also reads its own maps
	/// through it in RegenerateDetailArray and SetSplatArrayPixel.
	/// </summary>
	public static C_WorldMaps m_Instance {get; private set;}

	private TerrainData 		m_TerrainData;
	public Terrain				m_pTerrainObject;
	/// <summary>
	/// Preview texture created in Init. ShowMap returns early until it exists.
	/// </summary>
	public Texture2D 	m_PixMapTexture;
	
	/// <summary>
	/// Object whose material shows the preview. Start looks it up by name, and ShowMap does nothing
	/// if it is not found.
	/// </summary>
	public GameObject	m_pShowMap;
	
	/// <summary>
	/// When true, Init builds detail layers immediately, and RegenerateDetailArray adds fixed test
	/// stripes before its normal pass.
	/// </summary>
	public bool m_TestMap = false;

	void Awake ()
	{
		// Set in Awake, before Start runs, so other components can reach this instance early.
		m_Instance = this;
	}
	
	// Use this for initialization
	void Start () {

		m_pShowMap = GameObject.Find("P_ShowHeightmap2");

	}

	
	/// <summary>
	/// Allocates all four arrays and the preview texture at the world graph's boundary size, resets
	/// m_MaxHeight and binds the active terrain. It needs C_WorldGraph.m_Instance and an active
	/// terrain, and every other map method assumes it has run.
	/// </summary>
	public void Init()
	{
		m_Data = new C_WorldMapsData ();

		// The cast truncates, so a boundary size of 256.9 gives 256 cells per side.
		m_Dim = (int)(C_WorldGraph.m_Instance.m_BoundarySize);
		
		m_PixMapTexture = new Texture2D (m_Dim, m_Dim, TextureFormat.ARGB32, false);
		// Point filtering shows each array cell as one hard-edged texel instead of blending
		// neighbours.
		m_PixMapTexture.filterMode = FilterMode.Point;
		
		m_Data.m_HeightArray = new C_Array (m_Dim);
		m_Data.m_SplatArray = new C_Array (m_Dim);
		m_Data.m_RegionArray = new C_Array (m_Dim);
		m_Data.m_VoronoiArray = new C_Array (m_Dim);

		m_MaxHeight = 0.0f;

		m_pTerrainObject = Terrain.activeTerrain;

		// The terrain resolutions are matched to the arrays so SetHeights and SetAlphamaps can
		// write whole m_Dim by m_Dim blocks from the origin.
		m_pTerrainObject.terrainData.heightmapResolution = m_Dim;
		m_pTerrainObject.terrainData.alphamapResolution = m_Dim; 


		if (m_TestMap) {
		
			RegenerateDetailArray();
		}
	}
	
	/// <summary>
	/// Paints one array into the preview as grey: 1 height as is, 2 region index divided by 255, 3
	/// splat type times 0.25, 4 Voronoi value divided by 100. Any other value changes nothing.
	/// </summary>
	public void ShowMap(int which )
	{
		if (m_PixMapTexture == null) {
			return;
		}
		
		if (m_pShowMap == null) {
			return;
		}
		
		if (which == 1) {
			for (int i=0; i < m_Dim; i++) {
				for (int j=0; j < m_Dim; j++) {
					m_PixMapTexture.SetPixel (i, j, new Color (m_Data.m_HeightArray.Read (i, j), m_Data.m_HeightArray.Read (i, j), m_Data.m_HeightArray.Read (i, j)));
				}
			}
			
			m_PixMapTexture.Apply ();
			
			m_pShowMap.renderer.material.SetTexture ("_MainTex", m_PixMapTexture);
		} else if (which == 2) {
			for (int i=0; i < m_Dim; i++) {
				for (int j=0; j < m_Dim; j++) {
					// Region index 51 gives grey 0.2; indices of 255 or more reach full white.
					m_PixMapTexture.SetPixel (i, j, new Color (((float)(m_Data.m_RegionArray.Read (i, j)) / 255.0f), ((float)(m_Data.m_RegionArray.Read (i, j)) / 255.0f), ((float)(m_Data.m_RegionArray.Read (i, j)) / 255.0f)));
				}
			}
			
			m_PixMapTexture.Apply ();
			
			m_pShowMap.renderer.material.SetTexture ("_MainTex", m_PixMapTexture);
		} else if (which == 3) {
			for (int i=0; i < m_Dim; i++) {
				for (int j=0; j < m_Dim; j++) {
					// Splat type 2 shows as 0.5 grey; types 4 and above all reach white.
					m_PixMapTexture.SetPixel (i, j, new Color ((m_Data.m_SplatArray.Read (i, j) * 0.25f), (m_Data.m_SplatArray.Read (i, j) * 0.25f), (m_Data.m_SplatArray.Read (i, j) * 0.25f)));
				}
			}
			
			m_PixMapTexture.Apply ();
			
			m_pShowMap.renderer.material.SetTexture ("_MainTex", m_PixMapTexture);
		} else if (which == 4) {
			for (int i=0; i < m_Dim; i++) {
				for (int j=0; j < m_Dim; j++) {
					// RegenerateVoronoiArray draws values from 0 at cell edges up to 100 at
					// centres, so dividing by 100 spans black to white.
					m_PixMapTexture.SetPixel (i, j, new Color (((float)(m_Data.m_VoronoiArray.Read (i, j)) / 100.0f), ((float)(m_Data.m_VoronoiArray.Read (i, j)) / 100.0f), ((float)(m_Data.m_VoronoiArray.Read (i, j)) / 100.0f)));
				}
			}
			
			m_PixMapTexture.Apply ();
			
			m_pShowMap.renderer.material.SetTexture ("_MainTex", m_PixMapTexture);
		}
	}

	public void RegenerateAllMaps()
	{
	}

	/// <summary>
	/// Copies the current height and splat arrays onto the terrain. It does no generation itself.
	/// </summary>
	public void ReAssignMaps()
	{
		AssignHeightArrayToTerrain ();

		AssignSplatArrayToTerrain ();

	}

	/// <summary>
	/// Builds a one-hot alphamap: each cell gives full weight to the layer numbered by its splat
	/// value and zero to all others. Splat values must be below the terrain's alphamap layer count,
	/// so the type 5 and 6 written elsewhere need at least seven layers.
	/// </summary>
	public void AssignSplatArrayToTerrain()
	{
		int numLayers = m_pTerrainObject.terrainData.alphamapLayers;
		
		float[,,] splat = new float[m_Dim, m_Dim, numLayers];
		
		int cur = 0;
		
		for (int y = 0; y < m_Dim; y++) {
			for (int x = 0; x < m_Dim; x++) {
				
				// The cast truncates the stored value, so only whole numbers name a layer.
				cur = (int)(m_Data.m_SplatArray.Read (x, y));
				
				// Alphamaps are indexed [z, x, layer], so array cell (x, y) lands in row y, column
				// x.
				splat [y, x, cur] =1.0f;
			}
		}
		
		m_pTerrainObject.terrainData.SetAlphamaps (0,0,splat);
	}

	/// <summary>
	/// Copies heights into a [row, column] array, as TerrainData.SetHeights expects, where values
	/// are fractions of the terrain's full height.
	/// </summary>
	public void AssignHeightArrayToTerrain()
	{
		float[,] heightmap = new float[m_Dim,m_Dim];
		
			
		for (int y = 0; y < m_Dim; y++) {
			for (int x = 0; x < m_Dim; x++) {
				heightmap [y, x] = m_Data.m_HeightArray.Read (x, y);
			}
		}
		
		m_pTerrainObject.terrainData.SetHeights (0,0, heightmap);
	}

	/// <summary>
	/// Walks a random trail of 20 connected segments. It starts inside the middle half of the map:
	/// with m_Dim 256, x and z start in 64 to 191. Each step is 5 to 9 cells long, since the
	/// integer Random.Range excludes its maximum, and turns by up to 2 radians either way. Splat
	/// type 6 is painted one cell wide along each segment.
	/// </summary>
	public void MakeGoatTrails()
	{
		int goats = 20;
		
		Vector3 start, end;
		
		int range = m_Dim / 4;
		
		start = new Vector3 (Random.Range (range, m_Dim-range), 1, Random.Range (range, m_Dim-range));
		
		int steplength;
		float angle;
		
		// A random starting heading of about one full turn in radians.
		angle = Random.Range(0.0f, 6.24f);
		
		float turnangle = 2.0f;
		
		for (int i = 0; i < goats; i++) {
			steplength = Random.Range (5, 10);
			angle+= Random.Range(-turnangle, turnangle);
			
			end = start;
			
			end.x += steplength * Mathf.Cos(angle);
			end.z += steplength * Mathf.Sin(angle);
			
			MakeSplatPath(start, end, 6, 1);
			
			// Each segment starts where the last ended, so the trail is continuous and may wander
			// off the map, where MakeSplatPath skips points.
			start = end;
		}
	}
	
	/// <summary>
	/// For every map point, finds the nearest Voronoi cell centre by brute force and stores that
	/// cell's index. This costs m_Dim squared times the cell count. RegenerateHeightArray and
	/// RegenerateDetailArray index the cell list with these values.
	/// </summary>
	public void RegenerateRegionArray()
	{
		
		Debug.Log ("创建泰森多边形纹理查阅图");
		int numVoronoiCells = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count;
		int i;
		int x, y;

		int Dist, thisDist;

		int index = -1;
		int px, py;
		// Centres are cached once, so the inner loop avoids reaching through the world graph for
		// each point and cell.
		Vector2[] centretable = new Vector2[numVoronoiCells];

		
		for (i = 0; i < numVoronoiCells; i++) {
			
			centretable[i].x = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_CentrePoint.X;
			centretable[i].y = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_CentrePoint.Y;
			
		}
		float d_Dist = 0.0f;
		
		for (x=0; x<m_Dim; x++)
		{
			for (y=0; y<m_Dim; y++)
			{
				
				// Centres 10000 or more cells away can never win. With no cells at all, index
				// stays at its initial -1 and that is written.
				Dist = 10000;
				m_Data.m_RegionArray.Write (x, y, 0);
				
				for (i = 0; i < numVoronoiCells; i++) {
					
					// Absolute offsets along each axis. Both are truncated towards zero before
					// squaring.
					px = (int) centretable[i].x - x;
					if (px < 0) {
						px *= -1;
					}
					py = (int) centretable[i].y - y;
					if (py < 0) {
						py*= -1;
					}
					
					d_Dist = (float)(px*px + py*py);
					
					// The square root is truncated, so offsets 3 and 4 give 5, and offsets 1 and 1
					// give 1 rather than 1.41.
					thisDist = (int) Mathf.Sqrt(d_Dist);

					
					// A strict comparison keeps the earlier cell when two truncated distances tie.
					if (thisDist < Dist) {
						Dist = thisDist;
						index = i;
						d_Dist = thisDist;
					}
					
				}

				m_Data.m_RegionArray.Write (x, y, index);
				
			}
		}
	}
	
	/// <summary>
	/// Assigns a splat type to every point. A test world gets fixed stripes; otherwise the type
	/// comes from height plus a slope term, compared against bands that are fractions of
	/// m_MaxHeight. RegenerateHeightArray must run first, and random goat trails are painted on
	/// top.
	/// </summary>
	public void RegenerateSplatArray()
	{
		
		float	val, val2, w, n, e, s;
		float slope = 5.0f;
		float level = 0.0f;
		
		// The thresholds below are then m_MaxHeight, 0.7 of it and 0.5 of it. If m_MaxHeight is 0,
		// every point above the shore test becomes type 3.
		level = m_MaxHeight / 10.0f;
		
		w = 0.0f;

		if (C_WorldGraph.m_Instance.m_TestWorld) {
			
			for (int z = 0; z < m_Dim; z++) {
				for (int x = 0; x < m_Dim; x++) {
				
					// Type 5 fills the background. SetSplatArrayPixel refuses to overwrite type 5,
					// and RegenerateDetailArray skips it.
					m_Data.m_SplatArray.Write (x, z, 5);

					// Above row 128, four stripes of nine columns each (for example x 126 to 134)
					// get types 0 to 3.
					if (z > 128) {
						
						if (x > (125) && x < (135)) {
							m_Data.m_SplatArray.Write (x, z, 0);
						}
						
						if (x > (140) && x < (150)) {
							m_Data.m_SplatArray.Write (x, z, 1);
						}
						
						if (x > (155) && x < (165)) {
							m_Data.m_SplatArray.Write (x, z, 2);
						}
						
						if (x > (170) && x < (180)) {
							m_Data.m_SplatArray.Write (x, z, 3);
						}

					}
				}
			}
			
		} else {
			
			
			for (int z=0; z<m_Dim; z++)
			{
				for (int x=0; x<m_Dim; x++)
				{
					val = m_Data.m_HeightArray.Read (x, z);	

					// Points at or near zero height get type 0, or type 1 for random draws 96 to
					// 99, which is a 4% chance. The minimum height of 0.01 written in
					// RegenerateHeightArray keeps non-sea land out of this branch.
					if (val < 0.01f) {

						if (Random.Range(0, 100) > 95) {

							m_Data.m_SplatArray.Write (x, z, 1);
						} else {
							m_Data.m_SplatArray.Write (x, z, 0);
						}
						continue;
					}
					
					// Map edges reuse the point's own height as the missing neighbour, so the
					// slope there reads as half a difference.
					if (x > 0) {
						w = m_Data.m_HeightArray.Read (x-1, z);
					} else {
						w = val;
					}
					
					if (x < (m_Dim-1)) {
						e = m_Data.m_HeightArray.Read (x+1, z);
					} else {
						e = val;
					}
					
					if (z > 0) {
						n = m_Data.m_HeightArray.Read (x, z-1);
					} else {
						n = val;
					}
					
					
					if (z < (m_Dim-1)) {
						s = m_Data.m_HeightArray.Read (x, z+1);
					} else {
						s = val;
					}
					
					// The slope term is |east minus west| plus |north minus south|. For example, e
					// 0.30 and w 0.26 give 0.04, n 0.28 and s 0.30 give 0.02, and the sum 0.06
					// times slope 5 adds 0.3 to the height.
					w = e - w;

					if (w < 0.0f) {
						w *= -1.0f;
					}
					
					n -= s;

					if (n < 0.0f) {
						n *= -1.0f;
					}
					
					val2 = n + w;
					
					val2 *= slope;
					
					val += val2;
					// A small random jitter breaks up straight band edges.
					val += Random.Range (-0.01f, 0.01f);

					// With m_MaxHeight 0.5, level is 0.05, so values above 0.5 give type 3, above
					// 0.35 type 2, above 0.25 type 1, and anything lower type 0.
					if (val > (level * 10)) {
						m_Data.m_SplatArray.Write (x, z, 3);
					} else if (val > (level * 7)) {
						m_Data.m_SplatArray.Write (x, z, 2);
					} else if (val > (level* 5)) {
						m_Data.m_SplatArray.Write (x, z, 1);
					} else {
						m_Data.m_SplatArray.Write (x, z, 0);
					}
				}
			}
			
			//random goat trails
			
			for (int i = 0; i < 20; i++) {
				
				// Twenty trails of twenty segments each overwrite the height bands with type 6.
				MakeGoatTrails();
			}
		}
	}
	
	//
	//	Produces an array of voronoi cell values, rising from the cell edges towards the cell centre
	//
	public void RegenerateVoronoiArray()
	{
		
		// Each cell is drawn as one triangle per edge, from the edge's two corners to the cell's
		// true centre. Corners get 0 and the centre 100, written through map 3. Adjacent triangles
		// cover the cell, so values rise towards the centre.
		int numVoronoiCells = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count;
		C_Point	P1, P2, Centre;
		int i;
		int edgeCount;
		int k;
		float offset = 0.0f;
		
		float newnum, minnum, maxnum;
		
		minnum = offset;
		newnum = offset;
		maxnum = offset;
		
		for (i=0; i<numVoronoiCells; i++)
		{
			
			edgeCount = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes.Count;

			Centre = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_TrueCentre;
			
			for (k=0; k < edgeCount; k++)
			{
				P1 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].GetEdgeCorner1(k);//p1
				P2 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].GetEdgeCorner2(k);//p2
				
				newnum = offset;
				
				minnum = offset;
				maxnum = 100;
				
				Draw_Gouraud_Triangle(3, m_Dim, m_Dim, m_Dim, 
				                      (int)(P1.X), (int)(P1.Y), newnum, newnum, newnum, 
				                      (int)(P2.X), (int)(P2.Y), newnum, newnum, newnum, 
				                      (int)(Centre.X), (int)(Centre.Y), maxnum, maxnum, maxnum);
				
			}
			
			
		}
		
		// Two smoothing passes soften the ridges where neighbouring triangles meet.
		for (i= 0; i < 2;i++) {
			m_Data.m_VoronoiArray.Smooth();
		}
		
	}
	
	//
	//	Produces the heightmap which defines the x,y,z of every point of the terrain
	//
	public void RegenerateHeightArray()
	{
		
		// Rasterises every cell as a fan of triangles into the height array, then smooths it ten
		// times and adds fractal noise. The region array must already be built, because the noise
		// pass looks up each point's cell, and the Voronoi array must be built for level-ground
		// regions.
		int numVoronoiCells = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList.Count;
		C_Point	P1, P2, Centre;
		int i, x, y;
		int edgeCount;
		int k;
		float parameter0, parameter1, parameter2;
		
		int cornerIndex = 0;

		float mountainHeight = 0.0f;

		int ui;
		
		// Region type ids are looked up by name. goatHillType holds the id found for "Sea", and
		// the tests below use it that way.
		int goatHillType = C_RegionManager.m_Instance.FindType("Sea");
		int goatLandType  = C_RegionManager.m_Instance.FindType("Lake");
		int goatShoreType = C_RegionManager.m_Instance.FindType("Shore");
		int goatHighType = C_RegionManager.m_Instance.FindType("Hill");
		int goatVillType = C_RegionManager.m_Instance.FindType("Village");
		int goatCentreType = C_RegionManager.m_Instance.FindType("Pool");
		int goatCliffHillType = C_RegionManager.m_Instance.FindType("HillCliff");
		int goatCanalType = C_RegionManager.m_Instance.FindType("Canal");
		int goatIndCanalType = C_RegionManager.m_Instance.FindType("IndCanal");
		int goatBuildSiteType = C_RegionManager.m_Instance.FindType("EarthWork");
		
		float overHill = 0.0f;
		int hType;
		
		for (i=0; i<numVoronoiCells; i++)
		{
			
			hType = (C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_Type);
			
			if (hType == goatCliffHillType) {
				overHill = 0.0f;
				
				// For a HillCliff cell this finds the highest corner height, starting from 0.
				// Corners at 0.2, 0.35 and 0.3 give a flat plateau at 0.35.
				for (ui=0; ui < C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_CornerIndexes.Count; ui++) {
					cornerIndex = (C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_CornerIndexes[ui]);
					if (C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerIndex].Height > overHill) {
						overHill = C_WorldGraph.m_Instance.m_Data.m_VoronoiCornerList[cornerIndex].Height;
					}
				}
				
			}
			
			edgeCount = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_EdgeIndexes.Count;
			
			Centre = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].m_CentrePoint;
			
			for (k=0; k < edgeCount; k++)
			{
				P1 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].GetEdgeCorner1(k);//p1
				P2 = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[i].GetEdgeCorner2(k);//p2
				
			
				// Special types get flat triangles at a fixed or cell-derived height. All other
				// types blend from their corner heights to the centre height.
				if (hType == goatHillType) {
					
					parameter2 = 0.0f;
					parameter1 = 0.0f;
					parameter0 = 0.0f;

				} else if (hType == goatCliffHillType) { //HillCliff

					parameter2 = overHill;
					parameter1 = overHill;
					parameter0 = overHill;
				} else if (hType == goatVillType) { //village

					parameter2 = Centre.Height;
					parameter1 = Centre.Height;
					parameter0 = Centre.Height;
				} else if ((hType == goatCanalType) || (hType == goatIndCanalType)) { //canals
					parameter2 = 0.025f;
					parameter1 = 0.025f;
					parameter0 = 0.025f;
				}  else if (hType == goatBuildSiteType) { //earthworks

					parameter2 = 0.15f;
					parameter1 = 0.15f;
					parameter0 = 0.15f;
				} else {
					parameter2 = Centre.Height;
					parameter1 = P2.Height;
					parameter0 = P1.Height;
				}
				
				// Map 1 writes straight into the height array. Where triangles share pixels, the
				// one drawn last wins until smoothing.
				Draw_Gouraud_Triangle(1, m_Dim, m_Dim, m_Dim, 
				                      (int)(P1.X), (int)(P1.Y), parameter0, parameter0, parameter0, 
				                      (int)(P2.X), (int)(P2.Y), parameter1, parameter1, parameter1, 
				                      (int)(Centre.X), (int)(Centre.Y), parameter2, parameter2, parameter2);
					
			}
			
			
		}

		
		// Ten smoothing passes blur the faceted fans before noise is added on top.
		for (i=0; i < 10; i++) {
			m_Data.m_HeightArray.Smooth();
		}	
		
		//now we add some 'fractal' noise

		//parameters that drive the noise

		Perlin noise = null;
		FractalNoise hymm = null;

		float octaves = 6.18f;
		float scaleval = 0.02f;
		
		if (noise == null) {
			noise = new Perlin();
		}

		hymm = new FractalNoise(0.7f, octaves, 1.379f, noise);

		float pickaheight  = 0.2f;

		int thisregion;
		int regionType;

		float nh;

		float voff = 0.0f;

		// This value overrides the earlier 0.02, so a step of 100 cells moves the noise input by
		// 1.
		scaleval = 0.01f;


		for (x=0; x < m_Dim; x++) {
			for (y=0; y < m_Dim; y++) {

				// The cast truncates the stored region index, which then selects the cell and its
				// type.
				thisregion = (int) m_Data.m_RegionArray.Read(x,y);

				regionType = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[thisregion].m_Type;


				pickaheight = 0.2f;


				nh = m_Data.m_HeightArray.Read(x, y);
				// Noise amplitude scales with the smoothed height, so height 0.3 allows 0.21 and
				// flat low ground gets almost none.
				pickaheight = (float) nh * 0.7f;

				// In level-ground regions, the Voronoi value divided by 150 is subtracted: about
				// 0.67 at a cell centre and 0 at its edge. This flattens centres down to zero
				// amplitude while edges keep full noise.
				if (C_RegionManager.m_Instance.m_pRegionPrefabs[regionType].GetComponent<C_RegionSettings>().m_LevelGround == true) {


					voff = m_Data.m_VoronoiArray.Read(x,y);

					voff /= 150.0f;

					pickaheight -= voff;

					if (pickaheight < 0.0f) {
						pickaheight = 0.0f;
					}
				}

				

				// Adding Time.time to both coordinates means each call samples a different part of
				// the noise field.
				mountainHeight = hymm.HybridMultifractal(
					x * scaleval + Time.time,
					y * scaleval + Time.time, 
					0.75f);					// Offset

				// The noise is shifted down by 0.2 before scaling, so a noise value of 0.5 with
				// amplitude 0.21 adds 0.063, and values below 0.2 lower the ground.
				mountainHeight -= 0.2f;
				mountainHeight *= pickaheight;

				// Sea points keep their smoothed height, take no noise and never affect
				// m_MaxHeight.
				if (regionType != goatHillType) {
	
					m_Data.m_HeightArray.Add (x, y, mountainHeight);

					mountainHeight = m_Data.m_HeightArray.Read(x,y);

					// A new maximum is recorded. Otherwise, heights below 0.01 are raised to 0.01.
					if (mountainHeight > m_MaxHeight) {
						m_MaxHeight = mountainHeight;
					} else if (mountainHeight < 0.01f) {
						m_Data.m_HeightArray.Write(x,y, 0.01f);
					}
				}

				// In this test mode every point is flattened to 0.1, after noise and after the
				// maximum has been recorded.
				if (C_WorldGraph.m_Instance.m_TestWorld2) {

					m_Data.m_HeightArray.Write(x,y, 0.1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds every detail layer and writes all of them to the terrain. It reads the splat,
	/// region and Voronoi arrays, and samples heights from the live terrain, so
	/// AssignHeightArrayToTerrain must run first. Layers 0 to 7 are used, so the terrain needs at
	/// least eight detail prototypes.
	/// </summary>
	public void RegenerateDetailArray()
	{

		// Detail resolution matches the map side, so one detail cell corresponds to one array
		// cell. 16 is passed as the resolution per patch.
		m_pTerrainObject.terrainData.SetDetailResolution(m_Dim, 16);
		
		int numLayers = m_pTerrainObject.terrainData.detailPrototypes.Length;
		
		m_DetailLayers = new S_DetailLayer[numLayers];

		for (int i =0; i < numLayers; i++) {
			m_DetailLayers[i] = new S_DetailLayer(m_Dim);
		}
		
		int k;

		if (m_TestMap) {

			for (int z = 0; z < m_Dim; z++) {
				for (int x = 0; x < m_Dim; x++) {
				
					// The test stripes index detail as [x, z], whereas the main pass below uses
					// [z, x].
					if ((x) < 128) {

						if (z > (125) && z < (135)) {
							// The integer Random.Range gives 0 to 99, so "> 80" is a 19% chance,
							// "> 10" 89%, "> 20" 79% and "> 90" 9%.
							if ((Random.Range (0, 100)) > 80) {
								//dirty grass
								m_DetailLayers[1].detail[x, z] = 2;
							}

							if ((Random.Range (0, 100)) > 10) {
							//wheat
								m_DetailLayers[4].detail[x, z] = 5;
							}
					
						}
					
						if (z > (140) && z < (150)) {
							if ((Random.Range (0, 100)) > 80) {
								//bright grass
								m_DetailLayers[0].detail[x, z] = 2;
							}

							if ((Random.Range (0, 100)) > 90) {
							//tree with red roots
								m_DetailLayers[5].detail[x, z] = 2;
							}
						}

						if (z > (155) && z < (165)) {
							if ((Random.Range (0, 100)) > 20) {
								//vegetables
								m_DetailLayers[6].detail[x, z] = 5;
							}

							if ((Random.Range (0, 100)) > 90) {
							//wheat with berries/flowers
								m_DetailLayers[4].detail[x, z] = 1;
							}
						}
				
					}
				}
			}
		}

		int seaType = C_RegionManager.m_Instance.FindType("Sea");
		int forestType = C_RegionManager.m_Instance.FindType("Forest");
		int junkType = C_RegionManager.m_Instance.FindType("JunkPile");
		
		int rType;
		
		float h1;

		// The sea level comes from C_ChangeIslands, in the same units SampleHeight returns.
		float level = C_ChangeIslands.m_Instance.m_SeaLevel;

		for (int x = 0; x < m_Dim; x++) {
			for (int z = 0; z < m_Dim; z++) {
				
				k = (int) m_Instance.m_Data.m_RegionArray.Read (x, z);
				
				rType = C_WorldGraph.m_Instance.m_Data.m_C_VoronoiCellList[k].m_Type;
				
				// Points less than 2 units above sea level get no detail.
				h1 = m_pTerrainObject.SampleHeight (new Vector3 (x, 0, z));
				
				if (h1 < (level + 2.0f)) {
					continue;
				}

				// Type 5 points, the test-world background, are left bare.
				if (m_Data.m_SplatArray.Read (x, z) == 5.0f) {
					continue;
				}

				// JunkPile regions are forced to splat type 3 before the branches below. They
				// therefore get the type 3 detail and skip the crop rules.
				if (rType == junkType) {
					m_Data.m_SplatArray.Write (x, z, 3);
				}
				
				if (m_Data.m_SplatArray.Read (x, z) == 0) {
					
					if ((Random.Range (0, 100)) > 50) {
						m_DetailLayers[1].detail[z,x] = 4;
					}
					
					if ((Random.Range (0, 100)) > 60) {
						m_DetailLayers[3].detail[z,x] = 1;
					}
							
					
				} else if (m_Data.m_SplatArray.Read (x, z) == 1) {
					
					if ((Random.Range (0, 100)) > 90) {
						m_DetailLayers[2].detail[z,x] = 4;
					}
					
					if ((Random.Range (0, 100)) > 80) {
						m_DetailLayers[4].detail[z,x] = 2;
					}
					
				} else if (m_Data.m_SplatArray.Read (x, z) == 3) {
					
					if ((Random.Range (0, 100)) > 60) {
						m_DetailLayers[3].detail[z,x] = 2;
					}
					
					if ((Random.Range (0, 100)) > 60) {
						m_DetailLayers[4].detail[z,x] = 2;
					}
				} else if (m_Data.m_SplatArray.Read (x, z) == 2) {
					
					if ((Random.Range (0, 100)) > 90) {
						m_DetailLayers[3].detail[z,x] = 1;
					}
					
					if ((Random.Range (0, 100)) > 60) {
						m_DetailLayers[2].detail[z,x] = 1;
					}
					
				}
				
				// Type 4 gets dense layer 0. Every type except 3 and 4, including trail type 6,
				// goes on to the forest and crop rules. These can overwrite layers already set
				// above.
				if (m_Data.m_SplatArray.Read (x, z) == 4) {
					m_DetailLayers[0].detail[z,x] = 4;
					

				}  else if (m_Data.m_SplatArray.Read (x, z) != 3) {
					
					C_RegionSettings rSettings = (C_RegionManager.m_Instance.m_pRegionPrefabs[rType].GetComponent<C_RegionSettings>());
					
					// Bushes appear only where the Voronoi value exceeds 50, the inner part of
					// forest cells, with a 79% chance.
					if ((rType == forestType) && ((m_Data.m_VoronoiArray.Read(x,z) > 50.0f)) && ((Random.Range (0, 100)) > 20))  {
						//bushes

						m_DetailLayers[7].detail[z,x] = 3;
					}

					// m_HasCrop selects the pattern: 1 for wheat, 2 for fruit, 3 for vegetables.
					// Any other value adds no crop detail.
					if ((rSettings.m_HasCrop == 1)) {
						//wheat

						if ((Random.Range (0, 100)) > 80) {
							m_DetailLayers[1].detail[z,x] = 2;
						}
						
						if ((Random.Range (0, 100)) > 10) {
							m_DetailLayers[4].detail[z,x] = 5;
						}
						
					} else if ((rSettings.m_HasCrop == 2)) {
						
						//fruit
						
						if ((Random.Range (0, 100)) > 80) {
							m_DetailLayers[0].detail[z,x] = 2;
						}
						
						if ((Random.Range (0, 100)) > 95) {
							m_DetailLayers[5].detail[z,x] = 2;
						}
						
						
					} else if ((rSettings.m_HasCrop == 3)) {
						
						//veg
						
						if ((Random.Range (0, 100)) > 20) {
							m_DetailLayers[6].detail[z,x] = 5;
						}
						
						if ((Random.Range (0, 100)) > 90) {
							m_DetailLayers[4].detail[z,x] = 1;
						}
					}
					
				}

				
			}
				
		}
				
		for (int ii = 0; ii < numLayers; ii++) 
		{
			// Each layer is written whole from the origin, replacing the terrain's previous detail
			// for that prototype.
			m_pTerrainObject.terrainData.SetDetailLayer(0,0, ii, m_DetailLayers[ii].detail);
		}
	}
	
	/// <summary>
	/// Stamps a plus shape of splat type around currpos's x and z. width 1 is the centre only; each
	/// further step up to 4 lengthens every arm by one cell, so width 3 covers 9 cells. Diagonals
	/// are never set.
	/// </summary>
	public void MakeSplat(Vector3 currpos, int type, int width)
	{

		int x,y;
		
		x = (int)currpos.x;
		y = (int)currpos.z;
		
		m_Data.m_SplatArray.Write (x,y,type);
		
		if (width > 1) {
			
			m_Data.m_SplatArray.Write (x-1,y,type);
			m_Data.m_SplatArray.Write (x+1,y,type);
			m_Data.m_SplatArray.Write (x,y-1,type);
			m_Data.m_SplatArray.Write (x,y+1,type);
		}
		
		if (width > 2) {
			m_Data.m_SplatArray.Write (x-2,y,type);
			m_Data.m_SplatArray.Write (x+2,y,type);
			m_Data.m_SplatArray.Write(x,y-2,type);
			m_Data.m_SplatArray.Write(x,y+2,type);
		}
		
		if (width > 3) {
			m_Data.m_SplatArray.Write(x-3,y,type);
			m_Data.m_SplatArray.Write(x+3,y,type);
			m_Data.m_SplatArray.Write(x,y-3,type);
			m_Data.m_SplatArray.Write(x,y+3,type);
			
		}

	}
	
	/// <summary>
	/// Fills the half-open square from x minus width to x plus width on both axes. width 2 at (10,
	/// 10) covers x and y 8 to 11, 16 cells. With width 0, only the separate centre write takes
	/// effect.
	/// </summary>
	public void MakeSplatSquare(Vector3 currpos, int type, int width)
	{
		int x,y;
		
		x = (int)currpos.x;
		y = (int)currpos.z;
		
		m_Data.m_SplatArray.Write (x,y,type);
		
		for (int xx = (x-width); xx < (x+width); xx++) {
			for (int yy = (y-width); yy < (y+width); yy++) {
				m_Data.m_SplatArray.Write (xx,yy,type);
			}
		}
	}
	
	/// <summary>
	/// Walks from start towards end in steps of one unit and stamps at each point while more than
	/// one unit remains. A distance of 5.5 gives 5 stamps, and the last half unit is not stamped.
	/// If start equals end, nothing is drawn.
	/// </summary>
	public void MakeSplatPath(Vector3 start, Vector3 end, int type, int width)
	{
		float fscanGranularity = 1.0f;
		float distance = Vector3.Distance (start, end);
		
		Vector3 direction = end - start;
		Vector3 currpos = start;
		
		direction = direction.normalized;
		
		direction *= fscanGranularity;
		
		
		
		distance = Vector3.Distance(currpos, end);
		while (distance > fscanGranularity)
		{
			// Only points strictly inside the map are stamped, so row 0 and column 0 are skipped
			// too. The stamp's arms can still reach up to three cells beyond this check.
			if ((int) currpos.x > 0 && (int) currpos.z > 0 && (int) currpos.x < m_Dim && (int) currpos.z < m_Dim) {
				MakeSplat (currpos, type, width);
			}	
			currpos += direction;
			distance = Vector3.Distance(currpos, end);
		}
	}
	
	
	private	void SetHeightArrayPixel(int x, int y, float grey)
	{
		m_Data.m_HeightArray.Write(x,y, grey);
	}
	
	
	/// <summary>
	/// Used for map 2. It never overwrites a point already holding type 5.
	/// </summary>
	private	void SetSplatArrayPixel(int x, int y, float grey)
	{
		int current = (int) m_Instance.m_Data.m_SplatArray.Read (x, y);
		
		if (current == 5) {
			return;
		}

		m_Data.m_SplatArray.Write (x, y, grey);

	}
	
	private	void SetVoronoiArrayPixel(int x, int y, float grey)
	{
		m_Data.m_VoronoiArray.Write (x, y, grey);
	}
	
	void SWAP(ref int a, ref int b)
	{
		int temp;
		temp = a;
		a = b;
		b = temp;
	}
	
	void SWAP(ref float a, ref float b)
	{
		float temp;
		temp = a;
		a = b;
		b = temp;
	}
	
	/// <summary>
	/// Scanline-fills a triangle into the map chosen by whichmap: 1 height, 2 splat, 3 Voronoi. The
	/// three per-vertex values are interpolated linearly across the triangle, and only the first of
	/// them is written. Rows run half-open from the top vertex down to the bottom vertex, and each
	/// span covers columns from the left edge up to, but not including, the right edge.
	/// </summary>
	public void Draw_Gouraud_Triangle(int whichmap, int w, int h, int pitch, 
	                                  int x0, int y0, float r0, float g0, float b0, 
	                                  int x1, int y1, float r1, float g1, float b1, 
	                                  int x2, int y2, float r2, float g2, float b2)
	{
		float	LeftColor;
		float	LeftColorDelta;
		float	RightColor;
		float	RightColorDelta;
		
		float	LeftColorRed;
		float	RightColorRed;
		
		float	LeftColorGreen;
		float	RightColorGreen;
		
		float	LeftColorBlue;
		float	RightColorBlue;
		
		int		y,n;
		
		// After these three swaps, y0 is the smallest y, y2 the middle one and y1 the largest. For
		// example, y values 5, 2, 9 end as y0 2, y2 5, y1 9.
		if (y1<y0)			// v1 has a lower y than v0, so swap 'em...
		{
			SWAP (ref y1, ref y0);
			SWAP (ref x1, ref x0);
			SWAP (ref r1, ref r0);
			SWAP (ref g1, ref g0);
			SWAP (ref b1, ref b0);
		}
		
		if (y2<y0)			// v2 has a lower y than v0, so swap 'em...
		{
			SWAP (ref y2, ref y0);
			SWAP (ref x2, ref x0);
			SWAP (ref r2, ref r0);
			SWAP (ref g2, ref g0);
			SWAP (ref b2, ref b0);
		}
		
		if (y1<y2)			// v1 still has a lower y than v2, so swap 'em...
		{
			SWAP (ref y2, ref y1);
			SWAP (ref x2, ref x1);
			SWAP (ref r2, ref r1);
			SWAP (ref g2, ref g1);
			SWAP (ref b2, ref b1);
		}

		// A flat top or flat bottom is widened by one row, so the divisions by y2 minus y0, y1
		// minus y0 and y1 minus y2 below are never by zero.
		if (y0==y2)
			y0--;
		
		if (y2==y1)
			y1++;
		
		LeftColor = x0;
		RightColor = x0;
		
		LeftColorRed = r0;
		RightColorRed = r0;
		
		LeftColorGreen = g0;
		RightColorGreen = g0;
		
		LeftColorBlue = b0;
		RightColorBlue = b0;
		
		float parameter0, parameter1, parameter2;
		float parameter3, parameter4, parameter5;
		float parameter6, parameter7, parameter8;
		
		// Per-row x steps for edge 0 to 2, the short upper edge, and edge 0 to 1, the long edge.
		// From (0, 0) to (4, 4), x moves 1 per row.
		parameter3 = (float) (x2-x0) / (y2-y0) ;
		parameter4  = (float) (x1-x0) / (y1-y0);
		
		parameter5 = r2 - r0;
		parameter5 /= (float)(y2-y0);
		parameter1 = g2 - g0;
		parameter1 /= (float) (y2-y0);
		parameter2 = b2 - b0;
		parameter2 /=(float) (y2-y0);

		parameter6 = r1 - r0;
		parameter6 /= (float) (y1-y0);
		parameter7 = g1 - g0;
		parameter7 /= (float)(y1-y0);
		parameter8 = b1 - b0;
		parameter8/= (float)(y1-y0);

		float RLeftColorDelta, RRightColorDelta, GLeftColorDelta, GRightColorDelta, BLeftColorDelta, BRightColorDelta;
		
		// The edge whose x grows more slowly per row lies on the left, so the deltas are assigned
		// to the left and right sides accordingly.
		bool leftIsShortEdge = (parameter3 < parameter4);
		
		if (leftIsShortEdge) {
			LeftColorDelta = parameter3;
			RightColorDelta = parameter4;
			RLeftColorDelta = parameter5;
			RRightColorDelta = parameter6;
			GLeftColorDelta = parameter1;
			GRightColorDelta = parameter7;
			BLeftColorDelta = parameter2;
			BRightColorDelta = parameter8;
			
		} else {
			LeftColorDelta = parameter4;
			RightColorDelta = parameter3;
			RLeftColorDelta = parameter6;
			RRightColorDelta = parameter5;
			GLeftColorDelta = parameter7;
			GRightColorDelta = parameter1;
			BLeftColorDelta = parameter8;
			BRightColorDelta = parameter2;
		}
			
		for (y=y0; y<y2; y++)
		{
			//	ExactColorDelta = (RightColor - LeftColor) / (right-left)
			
			parameter0 = RightColorRed - LeftColorRed;
			parameter1 = RightColor - LeftColor;
			// When the span has zero width this division is not finite, but the inner loop then
			// runs zero times.
			parameter0 /= parameter1;
			
			parameter2 = RightColorGreen - LeftColorGreen;
			parameter3 = parameter2 / parameter1;
			parameter4 = RightColorBlue - LeftColorBlue;
			parameter5 = parameter4 / parameter1;
			
			float ExactRedColor = LeftColorRed;
			float ExactGreenColor = LeftColorGreen;
			float ExactBlueColor = LeftColorBlue;
			
			// Each value is stepped before it is written, so the first pixel already holds one
			// step beyond the left edge's value.
			for(n=(int)LeftColor; n<(int)RightColor; n++)
			{
				ExactRedColor  += parameter0;
				ExactGreenColor += parameter3;
				ExactBlueColor += parameter5;
				if (whichmap == 1) {
					SetHeightArrayPixel (n, y, ExactRedColor);
				} else if (whichmap == 2) {
					SetSplatArrayPixel (n, y, ExactRedColor);
				} else if (whichmap == 3) {
					SetVoronoiArrayPixel (n, y, ExactRedColor);
				}
				
			}
			
			LeftColor += LeftColorDelta;
			RightColor += RightColorDelta;
			LeftColorRed += RLeftColorDelta;
			RightColorRed += RRightColorDelta;
			
			LeftColorGreen += GLeftColorDelta;
			RightColorGreen += GRightColorDelta;
			
			LeftColorBlue += BLeftColorDelta;
			RightColorBlue += BRightColorDelta;
		}
		
		
		// For the lower half, the side that followed edge 0 to 2 switches to edge 2 to 1, while
		// the long edge keeps its deltas. The interpolation restarts from the current left and
		// right positions.
		if (leftIsShortEdge) {
			LeftColorDelta = ((float)(x2-x1) / (float) (y2-y1));
			RLeftColorDelta = ((r2-r1) / (y2-y1));
			GLeftColorDelta = ((g2-g1) / (y2-y1));
			BLeftColorDelta = ((b2-b1) / (y2-y1));
		} else {
			RightColorDelta = ((float)(x2-x1) / (float) (y2-y1));
			RRightColorDelta = ((r2-r1)/(y2-y1));
			GRightColorDelta = ((g2-g1)/(y2-y1));
			BRightColorDelta = ((b2-b1)/(y2-y1));
		}
		
		for (y=y2; y<y1; y++)
		{
			parameter0 = RightColorRed - LeftColorRed;
			parameter1 = RightColor - LeftColor;
			parameter0 /=  parameter1;
			
			parameter2 = RightColorGreen - LeftColorGreen;
			parameter3 = parameter2 / parameter1;
			parameter4 = RightColorBlue - LeftColorBlue;
			parameter5 = parameter4 / parameter1;
			
			float ExactRedColor = LeftColorRed;
			float ExactGreenColor = LeftColorGreen;
			float ExactBlueColor = LeftColorBlue;
			
			for(n=(int)LeftColor; n<(int)RightColor; n++)
			{
				ExactRedColor  += parameter0;
				ExactGreenColor += parameter3;
				ExactBlueColor += parameter5;
				
				if (whichmap == 1) {
					SetHeightArrayPixel (n, y, ExactRedColor);
				} else if (whichmap == 2) {
					SetSplatArrayPixel (n, y, ExactRedColor);
				} else if (whichmap == 3) {
					SetVoronoiArrayPixel (n, y, ExactRedColor);
				}
				
			}
			
			LeftColor += LeftColorDelta;
			RightColor += RightColorDelta;
			LeftColorRed += RLeftColorDelta;
			RightColorRed += RRightColorDelta;
			
			LeftColorGreen += GLeftColorDelta;
			RightColorGreen += GRightColorDelta;
			
			LeftColorBlue += BLeftColorDelta;
			RightColorBlue += BRightColorDelta;
		}
	}
}
