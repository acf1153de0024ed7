/*
 * Declares the serializable progress record (teleporter piece counts per island, difficulty, and
 * fixed-size flag and bookmark arrays), and separately a compass component. Each LateUpdate,
 * C_CompassPoints scrolls the compass strip by the facing object's yaw. It also places pointers
 * for up to ten map bookmarks set through AddBookmark, plus three player markers read from
 * C_SaveManager's saved data for the current island. SetBookMark converts a world target into a
 * bearing relative to the facing object and writes it into the pointer's x position. Start must
 * run before AddBookmark, because it allocates the bookmark arrays.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class C_GameProgressData
{
	//传送器碎片
	public int					m_MaxNumTelePeices;  //碎片数量
	public int					m_NumReturned;      //返回碎片数量
	public int					m_WestPeices;       //西孤岛碎片数量等
	public int					m_EastPeices;
	public int					m_NorthPeices;
	public int					m_SouthPeices;
	public int					m_CentrePeices;

	public float				m_DifficultyLevel;

	/// <summary>
	/// These arrays are created at fixed sizes of 20, 20 and 5 when the record is constructed.
	/// </summary>
	public bool[]				m_VOFlags = new bool[20]; //语音标志

	public bool[]				m_TooltipFlags = new bool[20]; //工具提示

	public Vector3[]            m_BookMarks = new Vector3[5];  //添加书签
}

/// <summary>
/// 在罗盘上显示地图书签和玩家书签的方向
/// </summary>
public class C_CompassPoints : MonoBehaviour
{
    // singleton access
    public static C_CompassPoints m_Instance { get; private set; }

    /// <summary>
    /// Child strip whose texture offset scrolls with the player's heading.
    /// </summary>
    private GameObject m_pSprite;
    public GameObject m_pPlayerFacingObject;
    public GameObject m_pPointerPrefab;

    // book mark system
    public GameObject[] m_MapBookMarks;         //标志的预置
    public Vector3[] m_MapBookMarkLocations;    //对应标志实例化的位置
    public UIStateToggleBtn[] m_pMapBookmarkToggles;    //按钮状态
    /// <summary>
    /// Start overwrites both counts (10 map and 3 player), whatever the inspector holds.
    /// </summary>
    public int m_NumMapBookMarks;               //这些标志的数目

    public GameObject[] m_PlayerBookMarks;      //玩家书签标志
    public UIStateToggleBtn[] m_pPlayerBookmarkToggles;
    public int m_NumPlayerBookMarks;

    public float m_AngleRange = 180.0f;     //整个指南针面板的角度范围
    public float m_Angle1;
    /// <summary>
    /// Distance limit for map bookmarks 1-4. It is only set (to 5000) by AddBookmark when off the
    /// Centre island; otherwise it keeps its inspector value.
    /// </summary>
    public float m_RangeToShowBoats;

    void Awake()
    {
        m_Instance = this;
    }
    // 将一个Sprite（指南针栏）作为子元素放在指南针旁
    void Start()
    {
        m_pSprite = transform.Find("CompassPoints").gameObject;
        if (m_pPlayerFacingObject == null) //如果未指定朝向对象
            m_pPlayerFacingObject = GameObject.Find("P_PlayerSystem");  //使用P_PlayerSystem作为朝向对象

        m_NumMapBookMarks = 10;
        m_MapBookMarks = new GameObject[m_NumMapBookMarks];
        m_MapBookMarkLocations = new Vector3[m_NumMapBookMarks];
        m_pMapBookmarkToggles = new UIStateToggleBtn[m_NumMapBookMarks];
        GameObject Obj;
        Vector3 Tpos = transform.position;
        // Pointers spawn 0.58 units below the compass; SetBookMark later changes only their x.
        Tpos.y -= 0.58f;
        for (int i = 0; i < m_NumMapBookMarks; i++)
        {
            m_MapBookMarkLocations[i] = Vector3.zero;
            Obj = Instantiate(m_pPointerPrefab, Tpos, Quaternion.identity) as GameObject;
            Obj.transform.parent = transform;//设置指南针所在的位置
            Obj.transform.localScale = Vector3.one;
            m_pMapBookmarkToggles[i] = Obj.GetComponent<UIStateToggleBtn>();
            // Map pointers start in state 2 and AddBookmark switches them to 0 or 1; player
            // pointers use states 5, 6 and 7.
            m_pMapBookmarkToggles[i].SetState(2);
            m_MapBookMarks[i] = Obj;
            m_MapBookMarks[i].renderer.enabled = false;
            Obj.name = "P_MapBookMark" + i;
            // Each pointer's BoxCollider is destroyed, and its renderer stays off until LateUpdate
            // finds a non-zero location.
            Destroy(m_MapBookMarks[i].GetComponent<BoxCollider>()); //销毁
        }

        m_NumPlayerBookMarks = 3;
        m_PlayerBookMarks = new GameObject[m_NumPlayerBookMarks];
        m_pPlayerBookmarkToggles = new UIStateToggleBtn[m_NumPlayerBookMarks];
        Tpos = transform.position;
        Tpos.y -= 0.58f;
        for (int i = 0; i < m_NumPlayerBookMarks; i++)
        {
            Obj = Instantiate(m_pPointerPrefab, Tpos, Quaternion.identity) as GameObject;
            Obj.transform.parent = transform;
            Obj.transform.localScale = Vector3.one;
            m_pPlayerBookmarkToggles[i] = Obj.GetComponent<UIStateToggleBtn>();
            m_pPlayerBookmarkToggles[i].SetState(5 + i);
            m_PlayerBookMarks[i] = Obj;
            m_PlayerBookMarks[i].renderer.enabled = false;
            Obj.name = "P_PlayerBookMark" + i;
            Destroy(m_PlayerBookMarks[i].GetComponent<BoxCollider>());
        }

        // 设置指南针工具栏纹理范围，因此它看起来是平滑的
        float fAngleNormalized = m_AngleRange / 360.0f;
        // Example: a range of 180 gives a scale of 0.5, so the strip shows half the texture width
        // at once.
        m_pSprite.renderer.material.SetTextureScale("_MainTex", new Vector2(fAngleNormalized, 1.0f));
    } //_MainTex表示主纹理
    //添加地图书签
    public void AddBookmark(int type, Vector3 location)
    {
        // type indexes the ten map slots directly; values outside 0-9 throw.
        m_MapBookMarkLocations[type] = location;
        if (type == 0) //类型0使用不同的按钮状态
            m_pMapBookmarkToggles[type].SetState(0);
        else
            m_pMapBookmarkToggles[type].SetState(1);
        if (C_ChangeIslands.m_Instance.m_CurrentIsland != "Centre")
            m_RangeToShowBoats = 5000.0f;
    }
    // 根据玩家朝向滚动罗盘（m_pSprite）纹理，并更新各书签在罗盘上的位置
    void LateUpdate()
    {
        float fAngle = m_pPlayerFacingObject.transform.eulerAngles.y;
        // Example: a yaw of 90 gives an offset of 0.25, a quarter turn of the texture.
        fAngle /= 360.0f;   //对指南针映射
        m_pSprite.renderer.material.SetTextureOffset("_MainTex", new Vector2(fAngle, 0.0f));

        // make my bookmarks
        for (int i = 0; i < m_NumMapBookMarks; i++)
        {
            // Vector3.zero marks an empty slot, so a bookmark placed exactly at the world origin
            // is never shown.
            if (m_MapBookMarkLocations[i] != Vector3.zero)  //如果书签的位置不等于Vector3.zero
            {
                if (i > 0 && i < 5 && Vector3.Distance(m_MapBookMarkLocations[i],m_pPlayerFacingObject.transform.position) > m_RangeToShowBoats)    //书签1-4超出显示范围时
                {
                    m_MapBookMarks[i].renderer.enabled = false;     //禁用它，不再显示指向的罗盘
                }
                else
                {
                    m_MapBookMarks[i].renderer.enabled = true;
                    SetBookMark(i, m_MapBookMarkLocations[i], false);
                }
            }
            else
            {
                m_MapBookMarks[i].renderer.enabled = false;
            }
        }

        // offset to bottom 5 player markers
        int iIslandOffset = 0;      //默认地图界面中的五个岛屿
        // An unknown island name falls back to offset 0, the same as North.
        if (C_ChangeIslands.m_Instance.m_CurrentIsland == "North")      //北岛
            iIslandOffset = 0;
        else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "South")
            iIslandOffset = 1;
        else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "East")  //东岛
            iIslandOffset = 2;
        else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "West")  //西岛
            iIslandOffset = 3;
        else if (C_ChangeIslands.m_Instance.m_CurrentIsland == "Centre")    //中间岛屿
            iIslandOffset = 4;

        // three per type
        int iOffsetNo = (iIslandOffset * 3);    //每个岛屿三个玩家标记

        // Example: on West, offset 3 selects saved markers 9, 10 and 11; Centre needs the saved
        // array to reach index 14.
        for (int i = 0; i < m_NumPlayerBookMarks; i++)  //玩家的书签数目
        {
            if (C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[iOffsetNo] != Vector3.zero)  //如果玩家保存数据的坐标不是零
            {
                m_PlayerBookMarks[i].renderer.enabled = true;
                SetBookMark(i, C_SaveManager.m_Instance.m_PlayerData.m_MapMarkers[iOffsetNo], true);
            }
            else
            {
                m_PlayerBookMarks[i].renderer.enabled = false;
            }
            iOffsetNo ++;   //处理不同岛屿间的玩家标志标志
        }
    }
    // 标记坐标到罗盘的投影
    private void SetBookMark(int which, Vector3 target, bool isPlayer)
    {
        // Atan2(dx, dz) measures the bearing from +z toward +x, the same sense as Unity's yaw, in
        // radians within [-π, π].
        m_Angle1 = Mathf.Atan2(target.x - m_pPlayerFacingObject.transform.position.x, target.z - m_pPlayerFacingObject.transform.position.z);
        float f1 = m_pPlayerFacingObject.transform.eulerAngles.y;
        f1 *= Mathf.Deg2Rad;        //角度转弧度
        // eulerAngles yaw is 0-360 degrees, so values past π are shifted into (-π, π] before
        // subtracting.
        if (f1 > Mathf.PI)      //处理适用范围
            f1 -= 6.2831855f;    //在此减去
        m_Angle1 -= f1;         //角度相减
        // Wraps the relative bearing back into [-π, π].
        if (m_Angle1 > Mathf.PI)        //限制在圆内
            m_Angle1 -= 6.2831855f;
        else if (m_Angle1 < -Mathf.PI)
            m_Angle1 += 6.2831855f;

        // Example: a range of 180 gives f2 = 2, so a target 0.785 rad to the right maps to x ≈
        // 1.57; anything beyond ±2.5 is pinned at the compass edge.
        float f2 = 360.0f / m_AngleRange;
        m_Angle1 *= f2;
        if (m_Angle1 > 2.5f)    //限制在罗盘显示范围内
            m_Angle1 = 2.5f;
        else if (m_Angle1 < -2.5f)
            m_Angle1 = -2.5f;

        if (!isPlayer)      //以显示向目的的方向
        {
            Vector3 newpos = m_MapBookMarks[which].transform.position;
            // Only world x is overwritten; y and z are kept.
            newpos.x = m_Angle1;
            m_MapBookMarks[which].transform.position = newpos;
        }
        else
        {
            Vector3 newpos = m_PlayerBookMarks[which].transform.position;
            newpos.x = m_Angle1;
            m_PlayerBookMarks[which].transform.position = newpos;
        }
    }
}
