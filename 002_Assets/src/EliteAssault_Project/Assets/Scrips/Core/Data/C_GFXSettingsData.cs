using UnityEngine;
using System;

/// <summary>
/// The field initialisers give a fresh instance its defaults: 1024x768, brightness 0.55, with
/// vsync, fullscreen and the fps limit all off.
/// </summary>
[Serializable]
public class C_GFXSettingsData
{
    public int m_ResX = 1024;       //横轴分辨率
    public int m_ResY = 768;        //纵轴分辨率
    public float m_Brightness = 0.55f;  //亮度
    public float m_WorldLODDistance = 250.0f;   //LOD距离
    public float m_TerrainDetailDistance = 160.0f;  //地形细节距离
    public float m_TerrainDetailDensity = 0.71f;    //地形细节密度
    public float m_ShadowQuality = 0.4f;    //阴影质量
    public float m_WaterQuality = 1.0f;     //水面质量
    public float m_PPQuality = 1.0f;        //后处理质量
    public float m_FogDist = 0.1f;          //距离雾气
    public bool m_VSynch;   //垂直同步
    public bool m_FullScreen;   //全屏
    public bool m_limitFps; //限制帧数
}
