/*
 * Keeps a bot within m_LeashDist of m_LeashPoint. Update runs CheckLeash every frame, and
 * AI_SquireAttack reads its margin flag and calls ConstrainMoveToLeash. While m_BeActive is set,
 * Update requests this state each frame. Act steers back toward the leash point and clears
 * m_BeActive once within 10 units, ending the return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

[RequireComponent(typeof(C_BotAICore))]

public class AI_SquireLeash:C_BasePriorityStateMachineState<C_BotAICore>
{
    public bool m_BeActive; //绳索状态激活
    public float m_IntroPause;  //开始前暂停时间
    public float m_IdlePause;   //空闲暂停时间
    public float m_IdleTimeOut; //空闲超时时间
    public Vector3 m_LeashPoint;    //绳索中心点坐标
    public float m_DestinationHug=2f;   //目标点之间的最小距离

    private C_BotAICore _bot;

    public float m_LeashDist=20;    //绳索距离中心点距离
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();//进入时声音列表
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();//播放时声音列表
    public float BarkVolume = 8;    //音量
    public float m_DuringBarkInterval = 2.0f;   //间距
    private float m_NextDuringBark; //下次播放时间
    public bool m_IsBeyondLeash;    //距离超出
    public float m_LeashMargin = 20;    //差值
    public bool m_IsAtLeashMargin;  //相差距离是否超出

    void Start()
    {
        m_IsBeyondLeash = false;    //超出范围设置关闭
        m_IsAtLeashMargin = false;  //超出范围的差值设置关闭
        m_BeActive = false; //绳索状态关
        _bot = GetComponent<C_BotAICore>(); //获取状态控制
        m_IdleTimeOut=0;    //重置空闲时间
    }
    void Update()
    {
        CheckLeash();   //检查绳索范围
        if(m_BeActive)
        {
            _bot.RequestStateChange(this);  //请求转换绳索状态
        }
    }
    public override string StateName    //绳索状态命名
    { 
        get
        {
            return "Leash";
        }
    }
    public override int Priority    //绳索优先级
    { 
        get
        {
            return 12;  //return high priority value if this should cancel other AI actions.
        }
    }
    
    public override bool WantsToBeActive    //绳索状态激活设置
    { 
        get
        {
            return m_BeActive;
        }
    }
    
    public override void Enter(C_BotAICore target,string fromWhichState)    //进入绳索状态处理
    {
        //set up the operational state stuff here...
        base.Enter(target,fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);  //复制缩限约束状态
        target.m_AllowStrafing=false;   
        _bot.m_pCharacter.m_StateIndicator=0;   //设置状态指标
        // Act waits while the time is before this value; Enter sets it to the entry time.
        m_IntroPause= Time.time;    //更新进入绳索状态时间
        _bot.BarkFrom(m_EntryBarks,BarkVolume,true);    //播报进入声音
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);    //绳索状态设置下次播报时间
        
    }
    public override void Exit(C_BotAICore target,string toWhichState)   //退出绳索状态
    {
       base.Exit(target,toWhichState);
    }

    public override void Act(C_BotAICore target)    //绳索状态下执行逻辑
    {
        if(Time.time<m_IntroPause)  //判断是否过了进入绳索状态转换暂停时间
        {
            return;
        }
        CheckDuringBarks(); //绳索状态下发出声音
        _bot.m_pC_BotNavigator.NavigateTowards(m_LeashPoint, m_ViewAndMotion.m_PathNodeHug); //向绳索中心导航
        // Facing follows the movement direction, so the bot looks where it walks on the way back.
        _bot.m_DesiredFacingDirection=_bot.m_DesiredMovementDirection;  //设置面向所需移动方向

        float dist = Vector3.Distance(transform.position,m_LeashPoint);
        // The return ends at a fixed 10 units from the leash point, independent of m_LeashDist.
        if (dist < 10)  //回到绳索中心附近退出绳索状态
        {
            _bot.m_pC_BotNavigator.StopFollowingPath(); //停止路径导航
            m_BeActive = false; //关闭绳索状态
            return;
        }
    }
    
    public void CheckDuringBarks()  //绳索状态下声音
    {
        if (Time.time > m_NextDuringBark)   //是否超过声音间距
        {
            _bot.BarkFrom(m_DuringBarks,BarkVolume,false);  //随机播放声音列表声音
            m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval); //设置下次播放时间
        }
    }

    void CheckLeash()   //绳索状态范围检查
    {
        float dist = Vector3.Distance(transform.position,m_LeashPoint);
        if (dist > m_LeashDist)
        {
            m_IsBeyondLeash = true; //超出绳索范围标志
        }
        else
        {
            m_IsBeyondLeash = false;
        }
        // With the defaults m_LeashDist 20 and m_LeashMargin 20 the threshold is 0, so any
        // distance from the leash point counts as being at the margin.
        if (dist > m_LeashDist - m_LeashMargin)
        {
            m_IsAtLeashMargin = true;   //超出绳索范围差值标志
        }
        else
        {
            m_IsAtLeashMargin = false;
        }
    }
    /// <summary>
    /// Pulls a destination farther than m_LeashDist from the leash point back along the same
    /// direction to m_LeashDist - 5 from it, measured in 3D. For example, leash point at the
    /// origin, radius 20 and destination (30,0,0) give (15,0,0). Closer destinations come back
    /// unchanged, and the debug lines only show the result.
    /// </summary>
    public Vector3 ConstrainMoveToLeash(Vector3 dest) //约束目标位置在绳索范围内
    {
        Debug.DrawLine(transform.position,m_LeashPoint,Color.white);
        Vector3 modifieddest = dest;
        Vector3 newdest = dest - m_LeashPoint;  //计算自身到初始值距离
        float l=newdest.magnitude;
        if (l > m_LeashDist)    //是否超出绳索范围
        {
            Debug.DrawLine(m_LeashPoint,modifieddest,Color.red);
            modifieddest = newdest.normalized;  //标准化方向
            modifieddest *= m_LeashDist - 5;    //预留边界范围
            modifieddest += m_LeashPoint;   //约束在范围内
        }
        else
        {
            Debug.DrawLine(m_LeashPoint,modifieddest,Color.blue);
        }
        Debug.DrawLine(m_LeashPoint,modifieddest,Color.green);
        return(modifieddest);
    }

    /// <summary>
    /// Draws the leash radius around the leash point in the editor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(m_LeashPoint, m_LeashDist);

    }
}
