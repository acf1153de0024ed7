/*
 * Lays out a rectangular menu frame from separately assigned pieces: a background, four edge
 * strips, four corners, two brackets and a title. BuildFrame stores the size and then calls
 * SetupFrame. SetupFrame resets each piece to its local origin and moves it by offsets worked out
 * from half the width and height. The edges are stretched along their length, and their texture is
 * tiled by the same amount. The title text is set last. Every piece must be assigned, since only
 * the top strip is checked for null.
 */
using UnityEngine;

public class C_MenuFrameBuilder : MonoBehaviour
{
	public GameObject m_pFrameTop;
	public GameObject m_pFrameBottom;
	public GameObject m_pFrameLeft;
	public GameObject m_pFrameRight;
	
	public GameObject m_pFrameTopLeft;
	public GameObject m_pFrameTopRight;
	public GameObject m_pFrameBottomLeft;
	public GameObject m_pFrameBottomRight;
	
	public GameObject m_pMenuTitle;
	public GameObject m_pTopBracket;
	public GameObject m_pBottomBracket;
	public GameObject m_pMenuBG;
	
	public float m_Width = 5.0f;
	public float m_Height = 5.0f;

	// Use this for initialization
	void Start ()
	{
	}

	public void SetTitle( string title )
	{
		m_pMenuTitle.GetComponent<SpriteText>().Text = title;
	}
	
	/// <summary>
	/// The integer sizes become the float fields that SetupFrame reads.
	/// </summary>
	public void BuildFrame( string title, int w, int h )
	{
		m_Width = w;
		m_Height = h;
		SetupFrame();
		SetTitle(title);
	}
	
	void SetupFrame()
	{
		float halfWidth = m_Width/2.0f - 0.5f;
		
		float halfHeight = 0;
		
		// A missing top strip leaves every piece where it was.
		if(m_pFrameTop == null )
		{
			return;
		}
		
		// Half the height plus half a unit puts the edge centres one half-unit outside the
		// background. For m_Height 5, halfHeight is 3.0: the top sits at y 3 and the bottom at y
		// -3, around a background that spans -2.5 to 2.5 if the pieces are unit quads.
		halfHeight = m_Height/2.0f + 0.5f;
		
		//	MOVE THE BG INTO POSITION SCALE IT
		m_pMenuBG.transform.localPosition = new Vector3(0,0,0);
		m_pMenuBG.transform.localScale = new Vector3(m_Width + 0.02f, m_Height , 1);
		
		//MOVE THE BRACKETS IN POSITION
		m_pTopBracket.transform.localPosition = new Vector3(0,0,0);
		m_pTopBracket.transform.Translate(0,halfHeight - 0.9f,0, Space.Self);
		
		m_pBottomBracket.transform.localPosition = new Vector3(0,0,0);
		m_pBottomBracket.transform.Translate(0,halfHeight - 0.9f,0, Space.Self);
		
		//MOVE THE TITLE IN POSITION
		m_pMenuTitle.transform.localPosition = new Vector3(0,0,0);
		// With m_Height 5 the title ends up at y 1.5, below the top edge.
		m_pMenuTitle.transform.Translate(0,halfHeight - 1.5f,0, Space.Self);
		
		//	MOVE THE TOP IN POSITION AND SCALE IT
		m_pFrameTop.transform.localPosition = new Vector3(0,0,0);
		m_pFrameTop.transform.Translate(0,halfHeight,0, Space.Self);
		m_pFrameTop.transform.localScale = new Vector3(m_Width + 0.02f,1,1);
		// Tiling the texture by the strip length repeats it once per unit instead of stretching
		// it. Reading .material gives this renderer its own material instance.
		m_pFrameTop.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(m_Width, 1);
		
		//	MOVE THE BOTTOM IN POSITION AND SCALE IT
		m_pFrameBottom.transform.localPosition = new Vector3(0,0,0);
		m_pFrameBottom.transform.Translate(0,-halfHeight,0, Space.Self);
		m_pFrameBottom.transform.localScale = new Vector3(m_Width + 0.02f, 1,1);
		m_pFrameBottom.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(m_Width, 1);
		
		//	MOVE THE LEFT IN POSITION AND SCALE IT
		m_pFrameLeft.transform.localPosition = new Vector3(0,0,0);
		// Side edges use the same half-unit offset: for m_Width 5 they sit at x -3 and x 3.
		halfWidth = m_Width/2.0f + 0.5f;
		m_pFrameLeft.transform.Translate(-halfWidth,0,0, Space.Self);
		m_pFrameLeft.transform.localScale = new Vector3(1,m_Height + 0.02f,1);
		m_pFrameLeft.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, m_Height);
		
		//	MOVE THE RIGHT IN POSITION AND SCALE IT
		m_pFrameRight.transform.localPosition = new Vector3(0,0,0);
		m_pFrameRight.transform.Translate(halfWidth,0,0, Space.Self);
		m_pFrameRight.transform.localScale = new Vector3(1,m_Height + 0.02f,1);
		m_pFrameRight.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, m_Height);
		
		//	FIND THE CORNERS AND MOVE TO POSITION - DONT SCALE
		m_pFrameTopRight.transform.localPosition = new Vector3(0,0,0);
		// Corners go at the four combinations of plus or minus halfWidth and halfHeight, and keep
		// their prefab scale.
		m_pFrameTopRight.transform.Translate(halfWidth,halfHeight,0, Space.Self);
		
		m_pFrameTopLeft.transform.localPosition = new Vector3(0,0,0);
		m_pFrameTopLeft.transform.Translate(-halfWidth,halfHeight,0, Space.Self);
		
		m_pFrameBottomLeft.transform.localPosition = new Vector3(0,0,0);
		m_pFrameBottomLeft.transform.Translate(-halfWidth,-halfHeight,0, Space.Self);
		
		m_pFrameBottomRight.transform.localPosition = new Vector3(0,0,0);
		m_pFrameBottomRight.transform.Translate(halfWidth,-halfHeight,0, Space.Self);
	}
}
