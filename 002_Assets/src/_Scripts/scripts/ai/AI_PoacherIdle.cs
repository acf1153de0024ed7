using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Idle state - used when we're not doing any interesting tasks<br />
/// 空闲状态,当我们不做任务的时候
/// </summary>
public class AI_PoacherIdle : C_BasePriorityStateMachineState<C_BotAICore>
{
    // Variables (Fields) 变量(田地)
    public int m_WhichIdle = 0;
    public float m_IdleAnimChangeTimer = 0.0f;
    public bool m_IsActive = false;
    private float m_NextDuringBark = 0f;        // Time for next bark 下一次的叫的时间   

    public List<AudioClip> m_EntryBarks = new List<AudioClip>();      // Barks when scream 大声吠叫
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();     // Barks during scream 惨叫时
    public float BarkVolume = 8f;               // How loud to do the barks 叫有多大声
    public float m_DuringBarkInterval = 2f;     // How often to do the during barks 多久叫一次吠咬声

    private C_BotAICore _bot = null;

    public C_BotAnimManager m_pC_BotAnimManager = null;

    /// <summary>
    /// Start [Unity]
    /// </summary>
    void Start()
    {
        // Get components 得到组件
        _bot = GetComponent<C_BotAICore>();
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();

        m_IsActive = true;
    }


    public override string StateName { get { return "Idle"; } }

    public override int Priority { get { return 0; } }

    /// <summary>
    /// Update [Unity]<br/>
    /// 更新[Unity]
    /// </summary>
    void Update()
    {
    }


    /// <summary>
    /// Priority 0 and always wanting to be active make Idle the fallback whenever no other state
    /// wants control.
    /// </summary>
    public override bool WantsToBeActive { get { return true; } }



    /// <summary>
    /// Enter state 进入状态
    /// </summary>
    /// <param name="target"></param>
    /// <param name="fromWhichState"></param>
    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);

        // Disallow strafing 不允许四处乱跑
        target.m_AllowStrafing = false;

        // Random idle animation variant 随机闲置动画变异
        m_WhichIdle = UnityEngine.Random.Range(1, 3);
        // Random.Range with ints excludes the max, so the variant is 1 or 2. The next change comes
        // 5 to 10 seconds later.
        m_IdleAnimChangeTimer = Time.time + 5f + UnityEngine.Random.Range(0f, 5f);

        // Do entry barks 
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        // With the 2 s default, the next during-bark comes 2 to 4 s after entry.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);    // 何时下一阵吠声  +一个声音间隔时间/漫无目的地 0f到声音间隔时间
    }


    /// <summary>
    /// Exit state 退出状态
    /// </summary>
    /// <param name="target"></param>
    /// <param name="toWhichState"></param>
    public override void Exit(C_BotAICore target, string toWhichState)
    {
        // Leaving Idle sets turn speed to 4 and clears WhichIdle to 0, so no idle variant carries
        // into the next state.
        target.m_TurnSpeed = 4f;
        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 0);
        base.Exit(target, toWhichState);
    }

    /// <summary>
    /// Act 
    /// </summary>
    /// <param name="target"></param>
    public override void Act(C_BotAICore target)
    {
        base.Act(target);

        if (Time.time > m_IdleAnimChangeTimer)
        {
            m_IdleAnimChangeTimer = Time.time + 5f + UnityEngine.Random.Range(0f, 5f);
            // Same rule as Enter: variant 1 or 2, with the next change 5 to 10 seconds out.
            m_WhichIdle = UnityEngine.Random.Range(1, 3);
        }
    }


    /// <summary>
    /// Check if we should do a bark
    /// </summary>
    public void CheckDuringBarks()
    {
        // Do bark/whine once in a while to indicate distress 有时做吠咬声/呜咽声指的是悲痛
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);
        }
    }


}
