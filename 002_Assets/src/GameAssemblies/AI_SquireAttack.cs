/*
 * Runs a bot's attack state. ReceiveDamage and Update make the bot angry on damage or on seeing
 * the player loot, and Update asks the C_BotAICore to switch here. The state stays active for as
 * long as m_BeActive is true. Each Act first plays a glimpse phase, in which the bot stands still
 * facing the target's last known position. It then sets m_GlimpseTime to -10 and runs full combat
 * every frame: ProcessMovement chases, side-steps or hands off to the hunt or leash state, while
 * ProcessAction reloads or commits to a delayed, leading shot and fires it later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(C_BotAICore))]
[RequireComponent(typeof(C_BotAggroList))]

public class AI_SquireAttack:C_BasePriorityStateMachineState<C_BotAICore>
{
    public bool m_Passive;  //被动状态，还在休息
    /// <summary>
    /// Time until which the bot stays out of passive mode; SpotTheft pushes it m_AngryTimeLength
    /// seconds ahead, and Act keeps pushing it forward while fully engaged.
    /// </summary>
    public float m_AngryUntil;  //主动攻击直到指定时间
    public float m_AngryTimeLength; //AngryUntil指定的时间
    public float m_RunSpeed = 6f;   //奔跑速度
    public float m_RunRange = 20f;  //奔跑范围

    public float MinimumShotReactionTime = 0.4f;    //射击最小反应时间
    public float MaximumShotReactionTime = 0.8f;    //射击最大反应时间
    public float FirstShotDelay = 1f;   //首次射击延迟
    public float MinimumDistanceForLeadingShots = 10f;  //最小预判射击距离
    public float m_NumBadFirstShots = 4f;   //首次射击时散射偏移次数

    public C_Gun GunPrefab; //配置的武器
    public float AudioCueEffectTime = 2f;
    public List<AudioClip> m_GlimpseBarks = new List<AudioClip>();  //战斗状态休息准备声音列表
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();    //进入战斗状态声音列表
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();   //战斗中声音列表
    public float BarkVolume = 8f;   //声音播放音量
    public float m_DuringBarkInterval = 2f;     //战斗中每次播报的间隔

    /// <summary>
    /// Remaining count of scattered shots; FireCommittedShot takes one off per shot, and Update
    /// refills it from m_NumBadFirstShots only when m_GlimpseTime is back at 2.
    /// </summary>
    private float m_BadFirstShotTimer;  //首次射击表
    public float ThresholdForLosingOutOfViewEnemies = 3f;   //角色视野阈值
    public float MinimumDistanceMaintainedToTarget = 10f;   //至目标最少距离
    public float m_StrafeCooldown;      //侧移冷却时间
    public float m_Repath;          //重新计算路线点延迟

    public bool m_MovingToRange;        //是否在移动
    public Vector3 m_TargetSpot;        //到达位置
    public string ReloadAnimationName;  //重新装弹动作名称

    /// <summary>
    /// Distance band for chasing: MoveToTarget starts moving when farther than this and stops once
    /// within this minus 5, so with the default 10 the bot keeps whatever it was doing between 5
    /// and 10 units.
    /// </summary>
    public float m_RangeToApproachTo=10f;   //approach直至进行攻击的距离
    private float m_NextDuringBark;     //下次播报时间

    /// <summary>
    /// Glimpse timer and phase flag: positive values count down the glimpse phase in Act, -10 marks
    /// full engagement, and while inactive Update lets it climb back toward 2 at 0.2 per second.
    /// </summary>
    public float m_GlimpseTime; //战斗状态休息时间

    private C_BotAICore _bot;   //队员状态自控件
    private C_BotAggroList _aggro;  //目标属性维护类
    private C_Gun _gunInstance;     //实例化武器

    private C_AmmoOnGun _ammoInstance;  //实例化弹药

    private bool _hasCommittedShot; //射击预判是否完成
    private float _committedShotTime;  //射击预判时间
    private Vector3 _committedShotTarget;   //射击预判目标
    private float _committedShotAffectsOmniscienceUntil;    //视野更新时间
    private float _delayToCommittedShot;    //射击切换时间

    /// <summary>
    /// Side-step timer for MoveToTarget: 0 means no step is scheduled, any other value is the time
    /// after which the bot picks a new flank point once it is at its path end.
    /// </summary>
    public float _nextMoveTime;     //下次移动时间
    private bool _firstShot = true; //首次射击

    private int m_WhichStrafeDirection; //侧移方向
    private Vector3 m_FlankPoint;   //侧翼目标

    /// <summary>
    /// While the time is before this value, ProcessAction only keeps facing the target, which is
    /// how a reload blocks shooting.
    /// </summary>
    private float _inActionUntilTime;   //行动处于最少时间
    public bool m_HasLOS;   //目标方向无障碍物
    public bool m_BeActive; //战斗状态激活
    /// <summary>
    /// Seconds without line of sight; ProcessMovement hands off to the hunt state once this reaches
    /// 1.
    /// </summary>
    public float m_NotSeenFor;  //看不到时间，丢失目标
    private bool m_IsApproaching;   //正在接近
    public Transform gunModelParent;    //枪口位置

    public string GunPositionerPath = "Model/Armature/mixamorig_Hips/mixamorig_Spine/mixamorig_Spine1/mixamorig_Spine2/mixamorig_RightShoulder/mixamorig_RightArm/mixamorig_RightForeArm/mixamorig_RightHand/mixamorig_RightHandIndex1/GunAnchor"; //枪口定位变量

    public AI_SquireLeash m_pAI_SquireLeash;    //绳索状态类
    public float m_ReturnToVillageTime; //超出绳索限制的重入绳索状态时间范围
    private C_HostileTargetInfo _lastChasedTarget;  //目标
    private bool _reachedPositionOfLastChasedTarget;    //是否达到目标位置
    private bool _reachedFirstChasePosition;    //是否达到初始位置
    private Vector3 _targetChasePosition;   //目标位置

/// <summary>
/// 启动函数
/// </summary>
    void Start()
    {
        m_AngryUntil = 0f;  //主动状态时间归零
        m_ReturnToVillageTime = 0f; //超出绳索限制的重入绳索状态时间归零
        m_Passive = false;  //关闭被动状态
        // Starting at 2 gives a full two-second glimpse phase on the first Enter, and Update
        // refills the bad first shots only at this value.
        m_GlimpseTime=2f;   //到达瞬时时间
        m_HasLOS = false;   //角色面向目标的射线无障碍
        m_BeActive = false; //战斗状态激活关
        m_Repath = 0f;  //重新寻路时间归零
        _bot = GetComponent<C_BotAICore>(); //获取角色状态自控制类
        _aggro = GetComponent<C_BotAggroList>();    //获取攻击目标属性类

        // The gun must exist before the range values below can be computed from it.
        _gunInstance = Instantiate(GunPrefab) as C_Gun; //实例化枪预制件
        _gunInstance.transform.parent = gunModelParent;     //加载武器模块
        _gunInstance.transform.localPosition = Vector3.zero;    //设置为初始位置

        m_MovingToRange = false;    //是否正在移动设置关闭
        m_WhichStrafeDirection=1;   //侧移方向设置为1
        m_IsApproaching = false;    //是否正在移动设置关闭
        if (gunModelParent==null)   //查看是否有武器模型挂点
        {
            Debug.LogWarning(string.Format("{0}: no gun model parent found at the specified path.",gameObject.name)) ;
        }
        else
        {
            var gun=_gunInstance.GetComponent<C_EquippableItem>();  //获取可装备物品

            // The visible model is a separate instance of the gun's equipped-model prefab, placed
            // with the gun's offset and rotation; its muzzle flash is handed to the gun.
            var modelInstance=Instantiate(gun.m_EquippedModelPrefab,gunModelParent.position,gunModelParent.rotation) as GameObject;    //设置面向目标的父类变量、位置、旋转信息
            modelInstance.transform.parent=gunModelParent;
            modelInstance.transform.localPosition=gun.m_EquippedModelOffset;
            modelInstance.transform.localEulerAngles=gun.m_EquippedModelRotation;
            _gunInstance.MuzzleFlash = modelInstance.GetComponentInChildren<vp_MuzzleFlash>();  //枪口位置光效
        }
        // Caps the held-off distance at 90% of the gun's AI range, e.g. a range of 30 caps it at
        // 27, so the kept distance stays inside the gun's reach.
        if (MinimumDistanceMaintainedToTarget > (_gunInstance.MaximumRangeForAi * 0.9f))    //处理瞄准光线超过射击范围的问题
        {
            MinimumDistanceMaintainedToTarget = _gunInstance.MaximumRangeForAi * 0.9f;
        }
        _ammoInstance = _gunInstance.GetComponent<C_AmmoOnGun>();   //获取子弹实例化
        // One random factor scales all three aggro ranges together, so bots differ but keep the
        // same proportions; with range 30, optimum 20, minimum 10 and a factor of 0.8 they become
        // 24, 16 and 8.
        float scalingMultiplier = UnityEngine.Random.Range(.5f,.95f);   //仿真随机时间系数
        _aggro.MaximumCombatRange = _gunInstance.MaximumRangeForAi * scalingMultiplier; //设置不同状态的时间系数
        _aggro.PreferredCombatRange = _gunInstance.OptimumRangeForAi * scalingMultiplier;
        _aggro.MinimumDistanceToTarget = MinimumDistanceMaintainedToTarget * scalingMultiplier;
    }
    /// <summary>
    /// 接收伤害
    /// </summary>
    /// <param name="damageInfo"></param>
    public void ReceiveDamage(C_IncomingDamageInformation damageInfo)
    {
        // Either debug setting makes the hit ignored entirely, so the bot does not get angry.
        if (God.Settings.NoDamage)  //判断是否无伤害
        {
            return;
        }
        if (God.Settings.NoPlayerDamage && object.ReferenceEquals(gameObject,God.Settings.PlayerGameObject))    //判断是否不对玩家造成伤害
        {
            return;
        }
        Vector3 damageDirection = damageInfo.Origin - transform.position;   //计算伤害方向
        damageDirection = damageDirection.normalized;
        // Any hit that gets through makes the bot angry in the same way as being seen looting.
        SpotTheft();    //调用被盗函数
    }

    /// <summary>
    /// Clears passive mode and starts or extends the angry window; e.g. with m_AngryTimeLength 30
    /// the bot stays aggressive until 30 seconds from now.
    /// </summary>
    public void SpotTheft() //被盗
    {
        m_AngryUntil = Time.time + m_AngryTimeLength;   //设置主动状态时间
        m_Passive = false;  //激活被动状态为false
    }

    void Update()
    {
        // Only while the state is inactive: the glimpse timer recovers at 0.2 per second, so after
        // full engagement at -10 it takes 60 seconds to return to 2. Passive mode resumes once the
        // angry window has passed.
        if (!m_BeActive)    //是否战斗状态激活
        {
            if(m_GlimpseTime<2f)    //循环设置到达时间参数
            {
                m_GlimpseTime+=0.2f*Time.deltaTime;
            }
            if(Time.time>m_AngryUntil)  //根据时间设置被动状态
            {
                m_Passive=true;
            }
        }

        // Seeing the player loot makes the bot angry even while it is passive.
        if (C_FPSPlayer.m_Instance != null && C_FPSPlayer.m_Instance.m_IsLooting&& _bot.CanSee(C_FPSPlayer.m_Instance.gameObject))
        {
            SpotTheft();    //调用被盗函数
        }
        // Passive bots, and bots still inside the 2-second window after being sent to the leash
        // state, skip the rest and cannot request this state.
        if (m_Passive)  //检查是否触发被动状态，触发则跳出
        {
            return;
        }
        if (Time.time<m_ReturnToVillageTime)    //判断是否超出绳索限制的重入绳索状态，触发则跳出
        {
            return;
        }
        // Bad first shots are refilled only after the glimpse timer has fully recovered, so a
        // quick re-engagement keeps whatever count is left.
        if(m_GlimpseTime>=2f)   //复制首次不佳射击到下一个可用变量
        {
            m_BadFirstShotTimer=m_NumBadFirstShots;
        }
        // The state is requested only when the current target also has line of sight this frame;
        // aggro alone is not enough.
        if (_aggro.AggroedThisFrame || _aggro.HasAggro)   //如果检测到攻击或仇恨，随机进入战斗状态
        {
            _aggro.EnsureCurrentTarget();   //追踪目标

            var target = _aggro.CurrentTargetInformation;   //更新目标状态可见性
            if (target != null && target.HasLOSThisFrame)
            {
                _bot.RequestStateChange(this);  //进入战斗状态随机转换
            }
        }
    }

    /// <summary>
    /// Shows the committed shot and the approach radius used by MoveToTarget.
    /// </summary>
    public override void InternalDrawGizmosSelected()   //绘制目标到达位置，绘制辅助状态线
    {
        DrawCommittedShot();
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, m_RangeToApproachTo);
    }

    public override string StateName    //状态名称
    {
        get
        {
            return "Attack";
        }
    }

    public override int Priority    //状态优先级
    {
        get
        {
            return 100; //return high priority value if this should cancel other AI actions.
        }
    }

    /// <summary>
    /// Setting m_BeActive to false is how this state lets go of control, as done in Act,
    /// ProcessAction and the hand-offs to hunt and leash.
    /// </summary>
    public override bool WantsToBeActive    //判断该状态是否激活
    {
        get
        {
            return m_BeActive;
        }
    }

    public override void Enter(C_BotAICore target,string fromWhichState)    //进入战斗状态函数
    {
        base.Enter(target,fromWhichState);

        //setup operational state            
        target.CopyViewAndMotion(m_ViewAndMotion);  //复制目标状态
        target.m_AllowStrafing=true;    //侧移能力激活
        // A positive glimpse time means a glimpse phase will run first, so the glimpse barks play;
        // otherwise the entry barks play.
        if(m_GlimpseTime>0)     //判断战斗状态的到达瞬间
        {
	        target.BarkFrom(m_GlimpseBarks,BarkVolume,true);    //朝向目标时发声
        }
        else
        {
	        _bot.BarkFrom(m_EntryBarks,BarkVolume,true);    //进入时发声
        }
        // The first during-bark lands between one and two intervals from now, e.g. 2 to 4 seconds
        // with the default interval.
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);    //下次播报时间
        _nextMoveTime=Time.time;    //重置下次移动时间
        _firstShot = true;  //初始射击状态
        m_BeActive=true;    //战斗状态激活
        m_NotSeenFor=0;     //重置丢失目标时间
        m_FlankPoint=transform.position;    //获取自身坐标
        m_Repath=0f;    //重置寻路更新时间
        m_TargetSpot=Vector3.zero;  //目标归零
        m_MovingToRange=false;  //设置距离目标关
        m_StrafeCooldown=0;    //侧移冷却时间
        // The final value is 0, so no side step is scheduled until MoveToTarget sees the bot at a
        // path end and arms its 2 to 3 second timer.
        _nextMoveTime=0;    //下次移动时间归零
        Debug.Log("进入战斗状态");
    }
    public override void Exit(C_BotAICore target,string toWhichState)   //退出战斗状态
    {
       base.Exit(target,toWhichState);

        Debug.Log("退出战斗状态");
    }

    public override void Act(C_BotAICore botAi) //执行战斗逻辑
    {
        _aggro.EnsureCurrentTarget();   //确保攻击目标
        bool hasTarget = false;
        var target = _aggro.CurrentTargetInformation;   //更新目标状态可见性
        if(target!=null)
        {
        hasTarget = target.HasLOSThisFrame;
        }

        // The -10 marker is assigned exactly when the glimpse phase ends below, so the equality
        // holds until Update starts raising it again. Once engaged, each frame moves, acts, barks
        // and keeps the angry window open.
        if (m_GlimpseTime == -10f)  //判断是否进入战斗状态的到达瞬间
        {
	        _bot.m_pCharacter.m_StateIndicator = 2;   //可见指示变量，设置为2
	        ProcessMovement(botAi);
	        ProcessAction(botAi);
	        CheckDuringBarks(); //战斗中时播报
	        m_AngryUntil=Time.time+m_AngryTimeLength;   //更新战斗时间
	        return;
        }

        // Glimpse phase: the timer drains one unit per second, so entering at 2 gives about two
        // seconds of standing still and facing the target.
        m_GlimpseTime-=1f*Time.deltaTime;   //更新到达瞬间时间
        if(m_GlimpseTime>0f)    //条件判断更新到达瞬间状态
        {
	        if(target!=null)
	        {
	        _bot.m_DesiredFacingDirection=target.LastKnownPosition-transform.position;  //设置面向方向
            }
	        _bot.m_pCharacter.m_StateIndicator=1;   //更新状态指示器
	        _bot.m_pC_BotNavigator.StopFollowingPath(); //停止寻路跟随
        }

        // When the timer crosses zero, the bot drops the state if the target has no line of sight,
        // or else commits to full engagement. Entering with the timer already below zero, e.g. -9
        // after partial recovery, skips the glimpse and decides on the first Act.
        if(m_GlimpseTime<0 && m_GlimpseTime!=-10f)  //检查状态转换到正式交战
        {
	        if(!hasTarget)      //目标不可见
	        {
	        	m_BeActive = false; //关闭战斗状态
                Debug.Log("目标丢失");
            }
	        else        //目标可见
	        {
	        	 m_GlimpseTime=-10; //激活正式交战状态
		         C_GameStatsManager.m_Instance.m_GameStatsData.m_NumTimesSpotted++;  //更新游戏统计信息
		         _bot.BarkFrom(m_EntryBarks,BarkVolume,true);    //进入声音
		         m_NextDuringBark = Time.time + 3f; //下次播报声音时间
	        }
        }
    }
    public void CheckDuringBarks()  //交战时定时播放预设声音
    {
        if (Time.time > m_NextDuringBark)   //判断播放时间
        {
            _bot.BarkFrom(m_DuringBarks,BarkVolume,false);  //播放预设声音
            m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);    //更新下次播放时间
        }
    }
    private void ProcessAction(C_BotAICore botAi)   //动作处理
    {
        using (new ProfilerSample("Combat.ProcessAction()",botAi.m_myGameObject))
        {
        // Losing the target ends the state through WantsToBeActive, though the checks below still
        // run this frame.
        if(_aggro.CurrentTarget==null)  //检查是否有有效攻击目标
        {
        	m_BeActive=false;   //关闭战斗状态
        }
       	// The reload animation is stopped once the action window set by ReloadWeapon has passed.
       	if (_inActionUntilTime < Time.time)    //检查是否完成动作
        {
            botAi.StopAnimation(ReloadAnimationName);   //停止装弹动画
        }
        if (_inActionUntilTime > Time.time)    //检查是否处于动作状态
        {
        	using (new ProfilerSample("In-action",botAi.m_myGameObject))
        	{
	            if (_aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame)   //动作状态下面向目标
	            {
	                botAi.m_DesiredFacingDirection = _aggro.VectorToCurrentTarget;
	            }
	            return;
        	}
        }

        // Branches are exclusive and ordered. A clip that cannot pay for one shot is reloaded
        // first. Next, a pending committed shot is waited on or fired. Then a new shot is tried at
        // a visible target within MaximumRangeForAi, compared squared. Only when idle is a partly
        // empty clip topped up; e.g. with 6 of 10 rounds and no visible target the bot reloads to
        // full.
        if (_ammoInstance != null && _ammoInstance._currentAmmo < _gunInstance.AmmoConsumedPerShot) //检查是否需要装弹
        {
            using (new ProfilerSample("Reload",botAi.m_myGameObject))
    		{
            ReloadWeapon(botAi);    //装弹
            }
        }
        else if (_hasCommittedShot)  //检查是否有预备射击
        {
            using (new ProfilerSample("等待蓄力一击",botAi.m_myGameObject))
    		{
            botAi.m_DesiredFacingDirection = _committedShotTarget-transform.position;   //面向目标
            }
            if (_committedShotTime < Time.time)    //检查预备射击时间
            {
                using (new ProfilerSample("发射蓄力一击",botAi.m_myGameObject))
    			{
                FireCommittedShot(botAi);   //发射预备射击
                }
            }
        }
        else if (_aggro.CurrentTarget != null && _aggro.CurrentTargetInformation.IsVisibleThisFrame && _aggro.VectorToCurrentTargetsLastKnownPosition.sqrMagnitude < Math.Pow(_gunInstance.MaximumRangeForAi,2)) //检查目标可见且在射程内
        {
            using(new ProfilerSample("尝试射击",botAi.m_myGameObject))
                {
            TryToShootCurrentTarget(botAi); //尝试射击
                }
        }
        else if (_ammoInstance != null && _ammoInstance._currentAmmo < _ammoInstance.MaximumClipSize)  //检查是否需要装弹
        {
        	using (new ProfilerSample("IdleReload",botAi.m_myGameObject))
    		{
            ReloadWeapon(botAi);    //装弹
            }
        }
        }
    }

    private void ProcessMovement(C_BotAICore botAi) //处理移动
    {
        using (new ProfilerSample("Combat.ProcessMovement()",botAi.m_myGameObject))
        {
        var target = _aggro.CurrentTargetInformation;   //获取目标信息
        if(target!=null)
        {
            m_HasLOS=target.HasLOSThisFrame;    //检查是否有直视
            // The counter resets on sight and otherwise grows by elapsed time; after one second
            // without line of sight the bot leaves for the hunt state instead of chasing.
            if (target.HasLOSThisFrame)   //重置丢失目标时间
            {
                m_NotSeenFor = 0f;
            }
            else
            { m_NotSeenFor += 1f * Time.deltaTime;
            }
            if(m_NotSeenFor<1f)
            {
            	MoveToTarget(target);   //移动至目标
            }
            else
            {
            	MoveToHuntState(target.Target.gameObject);  //转至跟踪状态
            }
        }
        else if (_aggro.HasRecentDamageSource)    //检查是否最近受到伤害
        {
            SetMovementTowardLastSourceOfDamage();  //向伤害源移动
        }
        }
    }

    void MoveToTarget(C_HostileTargetInfo aggro)    //移动至目标
    {
    	// At the leash margin, with a visible target beyond gun range, the bot gives up combat,
    	// blocks re-entry for 2 seconds through m_ReturnToVillageTime and activates the leash
    	// state; the movement below still runs this frame.
    	if(m_pAI_SquireLeash.m_IsAtLeashMargin)     //检查绳索状态
    	{
    		if(_aggro.CurrentTarget!=null&&_aggro.CurrentTargetInformation.IsVisibleThisFrame&&_aggro.VectorToCurrentTargetsLastKnownPosition.sqrMagnitude>Math.Pow(_gunInstance.MaximumRangeForAi,2))   //目标可见且超出射程
    		{
    		m_BeActive=false;   //关闭战斗状态
            m_ReturnToVillageTime = Time.time + 2f; //设置重入时间
            MoveToLeashState(); //进入绳索状态
    		}
    	}

        Vector3 toTarget;
        // When the target object is inactive, its last known position is used for facing and
        // distance.
        if(aggro.Target.gameObject.active)
        {
        	toTarget = aggro.Target.transform.position - transform.position;    //计算目标方向
        }
        else
        {
        	toTarget = aggro.LastKnownPosition - transform.position;    //使用最后已知位置
        }

        _bot.m_DesiredFacingDirection = toTarget;   //面向目标方向
        float distToTarget = toTarget.magnitude;
        _bot.m_DesiredMovementSpeed = m_ViewAndMotion.m_Speed;  //设置移动速度
        // Leaving the approach radius starts a chase and drops any side-step path.
        if(distToTarget > m_RangeToApproachTo && !m_MovingToRange)  //接近逻辑
        {       
             Debug.Log("已离开范围");
             m_MovingToRange = true;     //移动至目标关正式激活
           _bot.m_pC_BotNavigator.StopFollowingPath();      
        }
        if(m_MovingToRange)     //正在移动中处理
        {
            // Run speed applies only beyond m_RunRange, 20 by default; closer in, the
            // view-and-motion speed is kept.
            if(distToTarget>m_RunRange)     //奔跑判断
            {
	            _bot.m_DesiredMovementSpeed=m_RunSpeed;
            }
            // The chase continues until the bot is within m_RangeToApproachTo - 5; with the
            // default 10 it starts above 10 units and stops at 5 or closer.
            if(distToTarget > m_RangeToApproachTo - 5)   //判断是否重新计算路线
            {
                // The destination is refreshed at most every 2 seconds and pulled inside the leash
                // radius, so a target outside the leash leads the bot only to the leash edge.
                if (m_Repath < Time.time)   //判断是否大于重新寻路时间
                    {
                        m_TargetSpot = aggro.Target.transform.position; //计算目标点
                        m_TargetSpot=m_pAI_SquireLeash.ConstrainMoveToLeash(m_TargetSpot);  //调整目标位置以符合绳索约束
                        m_Repath = Time.time + 2f; //设置下次寻路时间
                    }
            _bot.m_pC_BotNavigator.NavigateTowards(m_TargetSpot, m_ViewAndMotion.m_PathNodeHug);    //导航至目标
            }
            else
            {
                 Debug.Log("已进入范围");
                m_MovingToRange=false; //移动结束
                _bot.m_pC_BotNavigator.StopFollowingPath(); //停止跟随路径
            }
        }
        // Not chasing, the bot side-steps. At a path end with no timer, it arms one for 2 to 3
        // seconds. Once that timer has passed and the bot is at the path end, it picks a new flank
        // point and clears the timer, which restarts the cycle.
        if(!m_MovingToRange)    //移动结束
        {
	        _bot.m_DesiredMovementSpeed=m_ViewAndMotion.m_Speed;//设置移动速度
	        if(_nextMoveTime!=0&&Time.time>_nextMoveTime&&_bot.m_pC_BotNavigator.m_HasReachedPathEnd)   //检查到达目的地
	        {
	        	Vector3 tmp=aggro.Target.transform.position;    //获取目标位置
                m_FlankPoint = PickSideStepPoint(tmp); //计算侧翼目标点
		        _bot.m_pC_BotNavigator.NavigateTowards(m_FlankPoint, m_ViewAndMotion.m_PathNodeHug);    //导航至侧翼目标
		        _nextMoveTime=0;    //重置下次移动时间
	        }
	        if(_bot.m_pC_BotNavigator.m_HasReachedPathEnd && _nextMoveTime==0)  //检查到达路径终点但未设置下次移动时间
	        {
	        	_nextMoveTime=Time.time+UnityEngine.Random.Range(2.0f,3.0f);    //设置下次移动时间
	        }
	        // While a path is in progress, the bot keeps steering to the flank point but faces the
	        // target, which gives strafing movement.
	        if(!_bot.m_pC_BotNavigator.m_HasReachedPathEnd) //检查未到达路径终点
	        {
	        	_bot.m_pC_BotNavigator.NavigateTowards(m_FlankPoint, m_ViewAndMotion.m_PathNodeHug);    //导航至侧翼目标
	        	_bot.m_DesiredFacingDirection=toTarget; //设置面向方向
	        }
        }
    }
    /// <summary>
    /// Picks a point 5 units from the bot, perpendicular to the line from the target to the bot, on
    /// a random side, so the bot circles the target. With the target at the origin and the bot at
    /// (10,0,0) the angle is 0: adding 90 degrees gives (10, y, 5), subtracting gives (10, y, -5).
    /// The y value is the input's.
    /// </summary>
    Vector3 PickSideStepPoint(Vector3 inputvector)  //实现侧步操作，用于选择侧翼目标点
    {
        Vector3 vectortome = transform.position - inputvector;
        float anglefromtarget = Mathf.Atan2(vectortome.z, vectortome.x);
        Vector3 outputvector = inputvector;

        float rangeAngle = Mathf.PI/2;
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            anglefromtarget += rangeAngle;
        }
        else
        {
            anglefromtarget -= rangeAngle;
        }
        float sidestepdistance = UnityEngine.Random.Range(2.0f, 3.0f);
        sidestepdistance=5f;
        outputvector.x = transform.position.x + sidestepdistance * Mathf.Cos(anglefromtarget);
        outputvector.z = transform.position.z + sidestepdistance * Mathf.Sin(anglefromtarget);
        return outputvector;
    }
    /// <summary>
    /// Returns a unit direction perpendicular to the input's horizontal direction:
    /// m_WhichStrafeDirection 1 and 2 pick opposite sides, and any other value zeroes x and z. The
    /// input's y is kept before normalizing, so for input (0,0,1) direction 1 gives (1,0,0) and
    /// direction 2 gives (-1,0,0).
    /// </summary>
    Vector3 StrafeTarget(Vector3 inputvector)   //横向移动
    {
        float anglefromtarget = Mathf.Atan2(inputvector.x, inputvector.z);
        anglefromtarget += Mathf.PI / 2; 
        if (m_WhichStrafeDirection == 1)
        {
            inputvector.x = 1.0f * Mathf.Sin(anglefromtarget);
            inputvector.z = 1.0f * Mathf.Cos(anglefromtarget);
        }
        else if(m_WhichStrafeDirection == 2)
        {
            inputvector.x = -1.0f * Mathf.Sin(anglefromtarget);
            inputvector.z = -1.0f * Mathf.Cos(anglefromtarget);
        }
        else
        {
            inputvector.x = inputvector.z = 0.0f;
        }
        return inputvector.normalized;
    }

    /// <summary>
    /// Drops this state and asks AI_SquireHunt on the same object to start hunting.
    /// </summary>
    void MoveToHuntState(GameObject target) //跟踪寻找状态
    {
        m_BeActive = false;
        GetComponent<AI_SquireHunt>().StartHunting();   //开始跟踪
    }

    /// <summary>
    /// Hands control to the leash state by flipping both flags; the leash state's Update then
    /// requests the switch.
    /// </summary>
    void MoveToLeashState() //绳索状态
    {
        m_BeActive=false;
        m_pAI_SquireLeash.m_BeActive=true;
    }
    /// <summary>
    /// Refills the clip to its maximum and blocks ProcessAction for the reload time through
    /// _inActionUntilTime, e.g. a 2-second reload means no shooting for 2 seconds.
    /// </summary>
    void ReloadWeapon(C_BotAICore botAi)    //装弹
    {
        Debug.Log("侍从的重装时间是"+_ammoInstance.ReloadTimeInSeconds);
        _ammoInstance.Reload(_ammoInstance.MaximumClipSize,false);  //装满弹药

        botAi.PlayAnimation(ReloadAnimationName, _ammoInstance.ReloadTimeInSeconds);    //播放装弹动画
        _inActionUntilTime = Time.time + _ammoInstance.ReloadTimeInSeconds; //设置动画结束时间
    }

    void TryToShootCurrentTarget(C_BotAICore botAi) //尝试射击
    {
        using (new ProfilerSample("Combat.TryToShootCurrentTarget()",botAi.m_myGameObject))
        {
        var fromPosition = transform.position;  //获取位置
        var toPosition = _aggro.transform.position;
        var ray = new Ray(transform.position, _aggro.VectorToCurrentTarget);    //计算射击方向
        // A shot is committed only if the gun accepts the ray, the target is inside the view cone,
        // and the first thing the ray hits is the target's collider object.
        if (_gunInstance.CanUse(ray))   //检查射击方向是否可用
        {
            float angle = Vector3.Angle(transform.forward, _aggro.VectorToCurrentTarget);   //计算角度
            if (angle < m_ViewAndMotion.m_ViewConeAngleInDegrees)   //检查阈值范围
            {
                RaycastHit hit;
                hit = new RaycastHit();
                if(Physics.Raycast(ray,out hit)&&(hit.transform.gameObject==_aggro.CurrentTarget.ColliderGameObject))   //检查射线是否命中目标
                {
                    _hasCommittedShot = true;   
                    float randomDelay;  //射击预判时间
                    // Targets closer than MinimumDistanceForLeadingShots, 10 by default, are shot
                    // with no delay, which also makes the lead below zero. Farther targets wait a
                    // random 0.4 to 0.8 seconds, plus FirstShotDelay on the first shot, e.g. 0.6 +
                    // 1 = 1.6 seconds.
                    if (_aggro.VectorToCurrentTarget.sqrMagnitude < (MinimumDistanceForLeadingShots * MinimumDistanceForLeadingShots))
                    {
                        Debug.Log(string.Format("{0}:已到立刻射击的距离了",gameObject.name));
                        randomDelay=0f; //立刻射击
                        _firstShot = false; //首次射击完成
                    }
                    else
                    {
                         randomDelay = UnityEngine.Random.Range(MinimumShotReactionTime, MaximumShotReactionTime);  //正常反应时间
                        if (_firstShot) //首次射击时间
                        {
                            randomDelay += FirstShotDelay;
                            _firstShot = false;
                        }
                    }
                    _committedShotTime = Time.time + randomDelay;   //预备射击时间
                    _delayToCommittedShot = randomDelay;    //射击切换时间
                    // Fire time plus ThresholdForLosingOutOfViewEnemies, e.g. 3 seconds past the
                    // shot by default.
                    _committedShotAffectsOmniscienceUntil = _committedShotTime + ThresholdForLosingOutOfViewEnemies;    //设置全知时间
                    C_HostileTargetInfo info = _aggro.CurrentTargetInformation; //计算目标远离速度确定射击起始角度与初始速度(_gunInstance.ProjectileSpeedInMitersPerSecond)有关
                    // The aim leads the target by its last known velocity over the delay; e.g.
                    // speed 4 and delay 0.5 puts it 2 units ahead along the last known direction.
                    // Height is flattened to the bot's until fire time.
                    _committedShotTarget = info.LastKnownPosition+info.LastKnownDirection*(info.LastKnownVelocity*randomDelay); //计算预测射击目标位置
                    _committedShotTarget.y = transform.position.y;  //预测垂直位置
                }
            }
        }
        }
    }

    void FireCommittedShot(C_BotAICore botAi)   //发射预测射击
    {
        // Restores the target's height, which was flattened when the shot was committed.
        if (_aggro.CurrentTargetInformation!=null)  //调整垂直方向
        {
        _committedShotTarget.y = _aggro.CurrentTargetInformation.LastKnownPosition.y;   //目标已知值
        }
        
        // While bad first shots remain, each shot is thrown off by up to 5 units on every axis;
        // with the default 4, the first four shots after a full recovery are scattered.
        if(m_BadFirstShotTimer>0)   //首次射击时添加散射偏移
        {
        	_committedShotTarget+=new Vector3(UnityEngine.Random.Range(-5f,5f),UnityEngine.Random.Range(-5f,5f),UnityEngine.Random.Range(-5f,5f));
        	m_BadFirstShotTimer-=1f;
        }
        var ray = new Ray(transform.position, VectorToCommittedTargetPosition); //计算射线
        _gunInstance.Use(ray,base.gameObject);  //武器射击

        _hasCommittedShot = false;  //重置预备射击
        botAi.m_DesiredFacingDirection = VectorToCommittedTargetPosition;   //面向射击方向
        // Roughly half the time, when the strafe cooldown is not running, the side-step timer is
        // cleared so that MoveToTarget arms a fresh 2 to 3 second wait at the next path end.
        if (m_StrafeCooldown <= 0f && UnityEngine.Random.Range(0, 100) > 50)    //设置移动
        {
            _nextMoveTime=0;
        }
    }

    void DrawCommittedShot()    //绘制预备目标
    {
        if (_hasCommittedShot)  //预备射击
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(transform.position, _committedShotTarget);  //绘制预备射击方向
            Gizmos.DrawSphere(_committedShotTarget, .5f);   //绘制预备目标
        }
    }

    /// <summary>
    /// Heads for the last damage source and sets the side-step timer to now, so once the bot
    /// reaches its path end MoveToTarget can pick a flank point at once.
    /// </summary>
    void SetMovementTowardLastSourceOfDamage()  //移动至伤害来源
    {

        _bot.m_pC_BotNavigator.NavigateTowards(_aggro.MostRecentDamageSource, m_ViewAndMotion.m_PathNodeHug);
        _nextMoveTime = Time.time;
    }


    Vector3 VectorToCommittedTargetPosition //计算预备目标方向向量
    {
        get
        {
            return _committedShotTarget - transform.position;
        }
    }
}
