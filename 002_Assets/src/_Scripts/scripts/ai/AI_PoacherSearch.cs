using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Search state - used when we've heard something interesting or we're near it this is a more aggressive
/// form of an investigate, used to seek out the source of the disturbance<br />
/// 搜寻状态-，当我们听到一些有趣的事情，或我们附近有这样一个事件正在发生，通常用于寻找干扰来源。
/// </summary>
public class AI_PoacherSearch : C_BasePriorityStateMachineState<C_BotAICore>
{
    // Variables (Fields) 变量(田地)

    public float m_PathNodeHug = 2.0f;                  // How close we need to be to a path node to consider it "reached" 认定“达到”到目标 我们需要靠近多少才算是到达指定地点。
    /// <summary>
    /// Each random pick lands 8 to 10 units from _SearchAroundPoint, not from the bot.
    /// </summary>
    public float m_MinSearchDist = 8.0f;                // How close can a search point be to us 到我们的搜索距离
    public float m_MaxSearchDist = 10.0f;               // How far away a search point can be from us 离我们的搜索距离
    public float m_WidenSearchPerStep = 10.0f;          // Widen the search angle on each random search 宽搜索角度每次随机搜索 变模糊的搜索角度每一步。
    /// <summary>
    /// This starts at 1 and is raised before every pick, so the cones are ±11, ±21, ±31 degrees and
    /// so on. It is private and only ever grows.
    /// </summary>
    float m_SearchAngle = 1.0f;                         // Search count for widening angle 寻找角度宽度
    public float m_HowLongToSearch = 6.0f;              // How long to keep searching before returning to a more abstract investigate state 
    float m_SearchTimeout = 0.0f;
    public C_BotAICore _bot = null;

    public AI_PoacherLeash m_pAI_PoacherLeash = null;

    Vector3 m_CurrentDestination;						// Current search point

    public Vector3 _SearchAroundPoint = Vector3.zero;
    public Vector3 m_SuggestedDirection = Vector3.zero;

  
    // Audio 声音
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();      // Barks when scream 大声吠叫
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();     // Barks during scream 惨叫时
    public float BarkVolume = 8f;               // How loud to do the barks 叫有多大声
    public float m_DuringBarkInterval = 2f;     // How often to do the during barks 多久叫一次吠咬声
    private float m_NextDuringBark = 0f;        // Time for next bark 下一次的叫的时间 

   /// <summary>
   /// On start [Unity]<br/>
   /// 开始[Unity]
   /// </summary>
    void Start()
    {
        // Get components 得到组件
        _bot = GetComponent<C_BotAICore>();
        m_SearchTimeout = 0.0f;
    }



   /// <summary>
   /// Update [Unity]<br/>
   /// 更新[Unity]
   /// </summary>
    void Update()
    {
    }





    /// <summary>
    /// Damage becomes a search centred on the bot's own position, aimed toward where the hit came
    /// from.
    /// </summary>
    public void ReceiveDamage(C_IncomingDamageInformation damageInfo)
    {
        if (God.Settings.NoDamage)
        {
            return;
        }

        // If it's the player and player takes no damage from players, discard
        // 如果这是玩家并且玩家不会从玩家身上收到任何伤害而舍弃
        if (God.Settings.NoPlayerDamage && ReferenceEquals(this.gameObject, God.Settings.PlayerGameObject))
        {
            return;
        }

        // Towards where the shot came from
        Vector3 direction = damageInfo.Origin - this.transform.position;
        direction = direction.normalized;

        SetSearchPoint(this.transform.position, direction);
    }



    /// <summary>
    /// Set a new point to search around, and a general idea of the direction to continue in<br/>
    /// 设置一个新积分搜索，和一个一般的想法是继续在哪个方向搜索
    /// </summary>
    /// <param name="searchPoint"></param>
    public void SetSearchPoint(Vector3 searchPoint, Vector3 direction)
    {
        _SearchAroundPoint = searchPoint;
        // When the state is entered, Enter replaces this destination with a random point around
        // _SearchAroundPoint.
        m_CurrentDestination = searchPoint;

        // No leaving the leash!
        // 距离拴绳还有距离差值！
        // 范围
        // 当前目标和队友的距离范围
        m_CurrentDestination = m_pAI_PoacherLeash.ConstrainMoveToLeash(m_CurrentDestination);

        // Focus the search on a direction
        // 焦点的方向搜索
        m_SuggestedDirection = direction;

        _bot.RequestStateChange(this);
        // Search stays wanted for m_HowLongToSearch seconds (6 by default) after the last
        // SetSearchPoint. Picking new scout points does not extend this.
        m_SearchTimeout = Time.time + m_HowLongToSearch;
    }


    // 内部绘制扣除选择的
    public override void InternalDrawGizmosSelected()
    {
        

        Gizmos.color = Color.green;

        // The sphere shows the current destination with the node-reached radius.
        Gizmos.DrawWireSphere(m_CurrentDestination, m_PathNodeHug);
    }

    public override string StateName { get { return "Searching"; } }

    public override int Priority { get { return 40; } }

    public override bool WantsToBeActive { get { return Time.time < m_SearchTimeout; } }


    /// <summary>
    /// On enter state [Unity]<br/>
    /// 开始进入状态[Unity]
    /// </summary>
    /// <param name="target"></param>
    /// <param name="fromWhichState"></param>
    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);  //ViewAndMotion 表示和运动
      
        // Disallow strafing 不允许运动
        target.m_AllowStrafing = false;

        // Select investigate icon 选择调查图标
        _bot.m_pCharacter.m_StateIndicator = 3;

        // Select search point  选择搜索点
        SetCurrentDestinationToRandomScoutPoint();

        // Do entry barks 
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);    // 何时下一阵吠声  +一个声音间隔时间/漫无目的地 0f到声音间隔时间
	}

    /// <summary>
    /// On exit state<br/>
    /// 退出进入状态
    /// </summary>
    /// <param name="target"></param>
    /// <param name="toWhichState"></param>
    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);
	}

    /// <summary>
    /// 做收购事项，决策状态<br/>
    /// </summary>
    /// <param name="target"></param>
    public override void Act(C_BotAICore target)
    {
        base.Act(target);
		SetWalkingPath(target);
        CheckDuringBarks();
	}




    /// <summary>
    /// Check if we should do a bark 检查我们是否应该做一个吠声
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



    /// <summary>
    /// Step one step towards the next destination, or get a new one if we're at the end<br/>
    /// 更靠近的下一个目的地，或者得到一个新的目的地如果我们是最终的
    /// </summary>
    /// <param name="target"></param>
    private void SetWalkingPath(C_BotAICore target)
    {
        // 如果AI距离搜索位置的距离大于2.
        if (Vector3.Distance(this.transform.position, m_CurrentDestination) > 2.0f)
        {
            // Within 2 units the bot stops following the path instead of navigating further.
            _bot.m_pC_BotNavigator.NavigateTowards(m_CurrentDestination, m_PathNodeHug);
            _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
        }
        else
        {
            _bot.m_pC_BotNavigator.StopFollowingPath(); 
        }


        // We've reached our random search point, find another random point nearby NOT directional
        // 我们已经达到了随机搜索点，找到一些随机定位方向
        if (_bot.m_pC_BotNavigator.m_HasReachedPathEnd)
        {
            // Every arrival picks a new point and widens the cone again, until the search times
            // out.
            SetCurrentDestinationToRandomScoutPoint();
        }
    }

    /// <summary>
    /// Get new random search point position<br/>
    /// 获得新的随机搜索点位置
    /// </summary>
    private void SetCurrentDestinationToRandomScoutPoint()
    {
        // How much we widen the search angle, on first search a value of 1.0f means only searching directly
        // in front of where we came from. The second iteration a value of 1.0 will mean searching between
        // the dead front and the 45 degree angle of it to either side.

        // 我们扩大搜索角度，看到第一个搜索45为宽度不能到达但是探测到的物体，在第二个搜索，1代表45度，。
        m_SearchAngle += m_WidenSearchPerStep;

        Vector3 pos = _SearchAroundPoint;
        // Atan2(x, z) measures the heading from +Z toward +X, which matches the Sin for x and Cos
        // for z below. Direction (1,0,0) gives theta = π/2, an offset along +X.
        float theta = Mathf.Atan2(m_SuggestedDirection.x, m_SuggestedDirection.z);

        float searchVariance = m_SearchAngle * (Mathf.PI / 180.0f);
        if (m_SuggestedDirection.x == 0 && m_SuggestedDirection.z == 0)
        {
            // A direction with no horizontal part, such as a zero vector, searches the whole
            // circle.
            searchVariance = Mathf.PI;
        }

        theta += UnityEngine.Random.Range(-searchVariance, searchVariance);
        float dist = UnityEngine.Random.Range(m_MinSearchDist, m_MaxSearchDist);
        // Example: centre (0,0,0), direction +Z, theta 0 and dist 9 give (0,0,9). The height stays
        // at the centre's y.
        pos.x += dist * Mathf.Sin(theta);
        pos.z += dist * Mathf.Cos(theta);

        m_CurrentDestination = pos;

        // No leaving the leash! 
        //不要离牵引的皮带!
        m_CurrentDestination = m_pAI_PoacherLeash.ConstrainMoveToLeash(m_CurrentDestination);;
    }




}
