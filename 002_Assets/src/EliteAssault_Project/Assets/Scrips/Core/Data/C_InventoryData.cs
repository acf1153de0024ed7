/*
 * Serializable save record for an inventory: a name plus lists of picked-up item names, integer
 * values and positions. S_InvPoint is a plain x/y/z value type for those positions.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 物品栏的存档数据
    /// </summary>
    [Serializable]
    //物品的名称和位置为主要数据 
    public class C_InventoryData
    {
        public string m_InventoryName = "InventoryName";    //库存名称
        public List<string> m_PickupItemList = new List<string>();  //拾取列表
        public List<int> m_PickupItemValueList = new List<int>();
        public List<S_InvPoint> m_PickupPositionList = new List<S_InvPoint>(); //拾取位置
    }

// 一个内置的XML序列化数据点结构。将构建数据点以实现更高效的保存,有点像x，y，z坐标的封装类
[Serializable]
public struct S_InvPoint
{
    [SerializeField]
    private float _x;

    [SerializeField]
    private float _y;

    [SerializeField]
    private float _z;

    /// <summary>
    /// Sets only x and y. Chaining to this() zeroes z first, which the struct constructor requires
    /// before it assigns fields.
    /// </summary>
    public S_InvPoint(float x, float y) : this() { _x = x; _y = y; }

    public float x
    {
        get { return _x; }
        set { _x = value; }
    }

    public float y
    {
        get { return _y; }
        set { _y = value; }
    }

    public float z
    {
        get { return _z; }
        set { _z = value; }
    }
}
