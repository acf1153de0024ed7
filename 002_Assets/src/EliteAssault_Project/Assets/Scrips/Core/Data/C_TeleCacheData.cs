using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// 存储传送碎片存储的数据缓存的位置，以及是哪个碎片。
/// </summary>
public class C_TeleCacheData
{
	public int			m_NumCaches;	//存储器数量
	/// <summary>
	/// Both arrays start null and must be assigned before use.
	/// </summary>
	public Vector3[]    m_Locations;	//存储器坐标
	public int[]		m_WhichPeices;	//存储器碎片序号
}
