using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hunt down the target, hard<br />
/// 使劲追杀目标
/// </summary>
public class AI_PoacherHunt : C_BasePriorityStateMachineState<C_BotAICore>
{
    // Variables (Prefs)  变量(喜好)

    // How fast we'll be running after the target
    public float m_RunSpeed = 60.0f;
    // How close we need to be to the target before using our non-running speed
    public float m_RunRange = 15.0f;
    // How long we can hunt the player for maximum
    public float m_HuntingTime = 4.0f;
    float m_HuntTimeOut = 0.0f;
    private float m_PsychicPulse = 2.0f;
    public AI_PoacherLeash m_pAI_PoacherLeash = null;

    // Audio 声音
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();      // Barks when scream 大声吠叫
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();     // Barks during scream 惨叫时
    public float BarkVolume = 8f;               // How loud to do the barks 叫有多大声
    public float m_DuringBarkInterval = 2f;     // How often to do the during barks 多久叫一次吠咬声
    private float m_NextDuringBark = 0f;        // Time for next bark 下一次的叫的时间 

    public bool m_IsActive = false;

    // Runtime vars 运行时变量
    private C_BotAICore _bot = null;
    private C_BotAggroList _aggro = null;
    private Vector3 _currentDestination;
    private C_HostileTargetInfo _lastChasedTarget = null;
    private bool _reachedPositionOfLastChasedTarget = false;
    private bool _reachedFirstChasePosition = false;

    public Vector3 _targetChasePosition;


    /// <summary>
    /// Start [Unity]<br/>
    /// 开始[Unity]
    /// </summary>
    void Start()
    {
        // Get components 得到组件
        _bot = GetComponent<C_BotAICore>();
        _aggro = GetComponent<C_BotAggroList>();

        m_IsActive = false;
    }

    /// <summary>
    /// Update [Unity]<br/>
    /// 更新[Unity]
    /// </summary>
    void Update()
    {
    }


    /// <summary>
    /// Yell! lets the target know we saw, and set how long we keep hunting<br/>
    /// 尖叫! 让目标知道我们来到并设置我们继续追捕多久
    /// </summary>
    public void StartHunting()
    {
        // Hunt for the player 追杀玩家
        _bot.RequestStateChange(this);
        // Hunting lasts m_HuntingTime seconds from here. Enter sets the same deadline again, so
        // the full time also counts from when the state is actually entered.
        m_HuntTimeOut = Time.time + m_HuntingTime;
        m_IsActive = true;
    }

  
    public override string StateName { get { return "Hunting"; } }

    public override int Priority { get { return 95; } }

    /// <summary>
    /// Priority 95 is the highest of the poacher states (Investigate 50, Search 40, Idle 0). Hunt
    /// stays wanted until the timeout or a lost target clears m_IsActive.
    /// </summary>
    public override bool WantsToBeActive { get { return m_IsActive; } }



    /// <summary>
    /// On entering this state [Unity]<br/>
    /// 开始进入状态[Unity]
    /// </summary>
    /// <param name="target"></param>
    /// <param name="fromWhichState"></param>
    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);
        // Disallow strafing
        target.m_AllowStrafing = false;
        m_HuntTimeOut = Time.time + m_HuntingTime;
        m_IsActive = true;

        _aggro.EnsureCurrentTarget();
        // Clearing this makes the first Act take a fresh chase position rather than keep one from
        // an earlier hunt.
        _lastChasedTarget = null;

        // The first re-read of the target comes 2 seconds after entry. Until then the bot heads
        // for the position taken when the target was first picked up.
        m_PsychicPulse = Time.time + 2.0f;

        // Select hunting icon
        _bot.m_pCharacter.m_StateIndicator = 6;

        // Do entry barks
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        // The next during-bark lands one to two intervals from now: with the 2 s default, 2 to 4
        // s.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);
    }


    /// <summary>
    /// On leaving this state [Unity]<br/>
    /// 退出离开该状态[Unity]
    /// </summary>
    /// <param name="target"></param>
    /// <param name="toWhichState"></param>
    public override void Exit(C_BotAICore target, string toWhichState)
    {
        Debug.Log("退出狩猎状态");
        base.Exit(target, toWhichState);
    }


    /// <summary>
    /// RUN!!  找到玩家并追赶！！<br/>
    /// </summary>
    /// <param name="target"></param>
    public override void Act(C_BotAICore target)
    {
        base.Act(target);

        _aggro.EnsureCurrentTarget();
        C_HostileTargetInfo targetAggro = _aggro.CurrentTargetInformation;
        if (targetAggro != null)
        {
            // Hunting for too long, lose track of the target and return to normal
            // 追杀太久，失去目标返回正常状态
            if (Time.time > m_HuntTimeOut && m_IsActive)
            {
                MoveToSearch(targetAggro);
            }
            else
            {
                if (m_IsActive)
                {
                    PsychicMoveTowardTarget(targetAggro);
                    CheckDuringBarks();
                }
            }
        }
        else
        {
            // Stop everything
            m_HuntTimeOut = Time.time;
            // With no target the state drops out at once, because WantsToBeActive reads only
            // m_IsActive.
            m_IsActive = false;
        }
    }

    /// <summary>
    /// Check if we should do a bark<br/>
    /// 检查我们是否该发出声音了
    /// </summary>
    public void CheckDuringBarks()
    {
        // Do bark/whine once in a while to indicate distress
        // 间隔发出声音或者呜咽在受到伤害时
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);
        }
    }



    /// <summary>
    /// We use the old aggro target position to go investigating, and we should be around there to start randomly searching at the same time.<br/>
    /// 我们使用以前的目标位置去调查，我们应该在附近开始随意搜索寻找同一个目标。
    /// </summary>
    /// <param name="targetAggro"></param>
    private void MoveToSearch(C_HostileTargetInfo targetAggro)
    {
        // Needs AI_PoacherSearch and AI_PoacherInvestigate on the same object. Investigate reports
        // a higher Priority (50) than Search (40), so it is stopped here to let the search take
        // over.
        _targetChasePosition = targetAggro.Target.transform.position;

        Vector3 direction = _targetChasePosition - this.transform.position;
        // If the bot stands exactly on the target, this is a zero vector, and Search then picks
        // from the full circle.
        direction.Normalize();

        // Move to search around the position and direction we last had
        // 在附近搜寻我们之前所在的位置和方向
        this.GetComponent<AI_PoacherSearch>().SetSearchPoint(_targetChasePosition, direction);

        // 停止调查
        this.GetComponent<AI_PoacherInvestigate>().StopInvestigations();

        m_HuntTimeOut = Time.time;
        m_IsActive = false;
    }


    /// <summary>
    /// Psychically know of the target location and go directly there<br/>
    /// 预知或者直接去目的地
    /// </summary>
    /// <param name="targetAggro"></param>
    private void PsychicMoveTowardTarget(C_HostileTargetInfo targetAggro)
    {
        // Find out where we need to move to
        // 找出我们我们将要移动到哪里去
        if (_lastChasedTarget != targetAggro)
        {
            // This is a reference comparison. A different target object resets the chase point at
            // once instead of waiting for the next pulse.
            _lastChasedTarget = targetAggro;

            _reachedPositionOfLastChasedTarget = false;
            _reachedFirstChasePosition = false;

            _targetChasePosition = targetAggro.Target.transform.position;

            // No leaving the leash!
            // 距离拴绳还有距离.当前位置离拴绳的位置和差值
            _targetChasePosition = m_pAI_PoacherLeash.ConstrainMoveToLeash(_targetChasePosition);
        }

        // "Psychic pulse" of the destination target location, we move toward a direct position which
        // we periodically update. In effect, we can "see" the player in these pulses, and move gradually
        // towards the target, but as the target moves, we change our position, therefore emulating a psychic
        // awareness of where the target is.
        // “通灵脉冲”目的地位置，我们移动到我们定期更新的直接位置。 实际上，我们可以在这些脉冲中“看到”玩家，并逐渐移动到目标，
        // 但是当目标移动时，我们改变我们的位置，因此模仿了我们对目标所在位置的超强感知。
        if (Time.time > m_PsychicPulse)
        {
            // Between pulses the bot keeps walking to the last snapshot, even if the target has
            // moved since.
            m_PsychicPulse = Time.time + 2.0f;
            _targetChasePosition = targetAggro.Target.transform.position;
            _targetChasePosition = m_pAI_PoacherLeash.ConstrainMoveToLeash(_targetChasePosition);
        }

        // Upgrade speed and use direct path (if we're near the target only)
        // 升级速度，并使用直接路径（如果我们只离目标近）
        if (Vector3.Distance(_targetChasePosition, this.transform.position) > m_RunRange)
        {
            // Beyond m_RunRange (15 by default) the bot runs at m_RunSpeed. Inside it, the
            // view-and-motion speed applies. The distance is measured to the leash-constrained
            // point, not to the target.
            _bot.m_DesiredMovementSpeed = m_RunSpeed;      
        }
        else
        {
            _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;          
        }

        // 移动到目标位置附近
        if (Vector3.Distance(this.transform.position, _targetChasePosition) > 2.0f)
        {
            // Within 2 units of the chase point the bot stops following the path. While moving,
            // facing follows the movement direction.
            _bot.m_pC_BotNavigator.NavigateTowards(_targetChasePosition, m_ViewAndMotion.m_PathNodeHug);
            _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
        }
        else
        {
            _bot.m_pC_BotNavigator.StopFollowingPath();
        }
    }



}
