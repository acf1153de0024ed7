/*
 * Serializable record that pairs a region ID with a title and subtitle.
 */
using UnityEngine;
using System;

[Serializable]
public class C_VillageName {
    public int m_RegionID;      //区域标识
    public string m_Title;      //标题
    public string m_SubTitle;   //副标题
}
