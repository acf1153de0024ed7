using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Investigation for when we heard something. An AI that is unaware of player presence.<br />
/// 这是为了在我们听到什么的时候，一个不知道玩家在场的人工智能
/// </summary>
[RequireComponent(typeof(C_BotAICore))]
[RequireComponent(typeof(C_AudioReceiver))]
public class AI_PoacherInvestigate : C_BasePriorityStateMachineState<C_BotAICore>
{
    // Variables (Fields) 变量(田地)

    public int[] m_IgnoreSoundsFrom;            // Sounds ignored from any NPC GameObject (so only player scream can penetrate.)

    // This is to make the AI not get too stuck on a specific sound
    // The AI will go through every sound encountered and check whether the new one is
    // better at distracting it. If so it will heed the new sound over the old one. To make
    // the AI not end up over investigating the same sound (if there's an echo, say) we 
    // implement this cooldown. It will ignore sounds of the same type during the cooldown.
    // This fixes a bug I think, since it seemed to get stuck on repeating the same sound
    // 这是让AI不过分关注特定的声音。AI将通过每一个声音遇到并检查新的人是否更擅长分散它的注意力。
    // 如果有，它会排除旧的声音，听从这个新的声音。为了让人工智能不过度研究同样的声音(如果有回声的话)，
    // 我们实现了冷却。它会在冷却期间忽略相同类型的声音。这修复了一个我认为是bug的bug，因为它似乎会不断重复同样的声音
    public float m_InvestigateCooldown = 0.0f;   // Current cooldown time C_FPSPlayer.m_Instance有当前冷却时间
    /// <summary>
    /// The cooldown applies only to sounds from the player's object. With the 5 s default, player
    /// sounds are ignored for 5 s after one has taken the bot's attention.
    /// </summary>
    public float m_InvestigateCooldownPeriod = 5.0f;// Duration of cooldown 持续时间冷却

    public List<AudioClip> m_EntryBarks = new List<AudioClip>();      // Barks when scream 大声吠叫
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();     // Barks during scream 惨叫时
    public float BarkVolume = 8f;               // How loud to do the barks 叫有多大声
    public float m_DuringBarkInterval = 2f;     // How often to do the during barks 多久叫一次吠咬声
    private float m_NextDuringBark = 0f;        // Time for next bark 下一次的叫的时间   

    public AI_PoacherLeash m_pAI_PoacherLeash = null;

    // Runtime vars 运行时变量
    private C_BotAICore _bot = null;

    private float _wantToBeActiveUntilTime = 0f;
    private Vector3 _currentDestination = Vector3.zero;
    private bool _hasCurrentFocus = false;
    private float _currentFocusPerceivedVolume = 0f;       // The perceived volume of the current sound that the AI thinks is the loudest (to avoid infinite investigation of player sounds) 不过目前声音的假想容量AI认为是最大的(以避免玩家声音的无限的研究)
    private Vector3 _currentFocus = Vector3.zero;

    public float m_AttentionUntilTime = 0f;
    public float AudioAttentionBaseTime = 5.0f;
    public float AudioAttentionVolumeFactor = 1.0f;
    public float AudioInterrupVolumeFactor = 1.2f;  // We need to know how much closer the new sound must be to override the old one 可以影响到音量因子1.2度之后音量
    
    public C_BotAnimManager m_pC_BotAnimManager = null;

    // Trap members 陷阱成员
    public AI_PoacherAttack m_pAI_PoacherAttack = null;
    public float m_EntryFireTimer = 0.0f;       // Timer variable for initial shot, matched to firing times 初要射击的定时器变量,匹配的射击时间
    public Vector3 m_EntryShotDir;              // Shot direction 射击的方向
    public bool m_WaitingToTakeEntryShot = false;   // True while we're facing the direction we'll fire again 我们仍然面临的方向我们将再次解雇时
    /// <summary>
    /// -1 means no trap is pending, -2 means the entry shot has been fired, and any other value is
    /// the trap ID being handled. Trap IDs must therefore not be -1 or -2.
    /// </summary>
    public int m_TrapSprung = -1;   // Where the origin of the sound came from, the trap 从陷阱的起源

    /// <summary>
    /// Attach to sound receiver event [Unity]
    /// </summary>
    void Start()
    {
        // Get components 得到组件
        _bot = GetComponent<C_BotAICore>();
        // The subscription lasts for the object's lifetime. SoundHeard runs even while another
        // state is active, which is how a sound can request this state.
        m_pC_BotAnimManager = GetComponent<C_BotAnimManager>();

        // Attach to sound receiver event 附加在文档的事件声音接受
        GetComponent<C_AudioReceiver>().SoundHeard += SoundHeard;

        m_TrapSprung = -1;
    }



    #region Mandatory methods 强制的方法

    public override string StateName { get { return "Investigate"; } }

    public override int Priority { get { return 50; } }

    /// <summary>
    /// Wanted while a focus is held or until _wantToBeActiveUntilTime. Finishing and stopping both
    /// set that time to now, so the state lets go once focus is cleared.
    /// </summary>
    public override bool WantsToBeActive { get { return _hasCurrentFocus || _wantToBeActiveUntilTime > Time.time; } }

    #endregion


    /// <summary>
    /// On enter state<br/>
    /// 开始进入状态
    /// </summary>
    /// <param name="target"></param>
    /// <param name="fromWhichState"></param>
    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);

        // Disallow strafing 不允许四处乱跑
        target.m_AllowStrafing = false;

        // Select investigate icon 选择调查图标
        _bot.m_pCharacter.m_StateIndicator = 3;

        m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", 0);

        // Do entry barks 
        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_NextDuringBark = Time.time + m_DuringBarkInterval + UnityEngine.Random.Range(0.0f, m_DuringBarkInterval);    // 何时下一阵吠声  +一个声音间隔时间/漫无目的地 0f到声音间隔时间
    }


    /// <summary>
    /// On exit
    /// </summary>
    /// <param name="target"></param>
    /// <param name="toWhichState"></param>
    public override void Exit(C_BotAICore target, string toWhichState)
    {
        m_TrapSprung = -1;
        base.Exit(target, toWhichState);
    }



    /// <summary>
    /// Follow the sound if we should investigate it<br/>
    /// </summary>
    /// <param name="target"></param> 
    public override void Act(C_BotAICore target)
    {
        base.Act(target);
        // Trap handling runs before movement. Until the fire timer passes, the bot only turns
        // toward the shot direction and returns, so it neither walks nor checks attention for
        // those 2 seconds.
        if (m_TrapSprung > -1)
        {
            // Wait for a bit, then shoot at the trap! 多等一下！然后射击陷阱
            // 如果射击的计数时间大于当前时间
            if (m_EntryFireTimer > Time.time)
            {
                // AI要去的射击方向
                this._bot.m_DesiredFacingDirection = m_EntryShotDir;
                if (m_EntryFireTimer > Time.time - 1.0f)
                {
                    m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", (int)C_BotAnimManager.CharacterAnimationLookingType.Showoff);
                }

                // Turn to face 变脸
                return;
            }
            // The fire timer has passed, take shot 射击计数，射击犯罪
            else
            {
                // The shot fires once. FireEntryShot also sets m_TrapSprung to -2, which skips
                // this whole branch on later ticks.
                if (!m_WaitingToTakeEntryShot)
                {
                    FireEntryShot();
                    m_WaitingToTakeEntryShot = true;
                    m_pC_BotAnimManager.SetAnimatorInt("WhichIdle", (int)C_BotAnimManager.CharacterAnimationLookingType.Inquisitive);
                }
            }
        }

        // New stuff, AI and investigation
        if (CheckAttentionSpan())
        {
            // Movement and barks only happen while attention still holds a focus.
            ProcessMovement(target);
            CheckDuringBarks();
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

    /// <summary>
    /// Heard something!<br/>
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SoundHeard(object sender, C_AudioReceiver.SoundHeardEventArgs e)
    {
        // Can't be interrupted when we're cooling down, unless the distraction is much louder
        // So stepping is a bit safer, however moving slowly can be interrupted
        // 无法被打断当我们冷却下来，除非分心的声音会大得多. 踏步有点比较安全点，但是缓慢的移动可以被打断
        // 分心打断后，说话可以能打断人的注意力，播放宣读声音
        if (C_FPSPlayer.m_Instance != null && e.Source == C_FPSPlayer.m_Instance.gameObject)
        {
            // 如果分心的时间还小于时间间隔，返回，让事件打断
            if (Time.time < m_InvestigateCooldown)
            {
                // Only the player's sounds are blocked during the cooldown. Other sources still
                // reach the checks below.
                return;
            }
        }

        // Disallow ourselves as a sound source
        // 不允许自己事件发声
        if (ReferenceEquals(e.Source, this.gameObject))
        {
            return;
        }


        // We ignore a given list of "types" of sounds, which usually means NPCs
        // Though we check the types with the ignore list, we also could check which 
        // "aTrigger" it comes from as another way to filter
        for (int i = 0; i < m_IgnoreSoundsFrom.Length; i++)
        {
            // m_IgnoreSoundsFrom must be non-null, because its Length is read for every sound
            // heard. A listed type drops the sound before it can change focus.
            if (e.Type == m_IgnoreSoundsFrom[i])
            {
                return;
            }
        }

        // If this sound is loud enough to override our current focus, investigate it
        if (e.PerceivedVolume > _currentFocusPerceivedVolume * AudioInterrupVolumeFactor)
        {
            // Audio is interesting, go investigate
            // 声音有意思的话,进去调查

            // It'll take me more time to check higher priority sounds, like footsteps are important and trigger up close, but they're loud
            // To fix this, higher priority sounds are better at distracting, but the time until they lose a sound, regardless, is the same
            // 需要花更多的时间来检查更高优先级的声音，比如脚步声更重要，触发得更近，但它们很响亮，要解决这个问题，更高的优先级声音更容易分心，但在它们失去声音之前的时间，不管怎样，都是一样的
            m_AttentionUntilTime = Time.time + AudioAttentionBaseTime + AudioAttentionVolumeFactor * e.PerceivedVolume;   //时间+音频注意力时间 +音频注意力容音因子*可以感知的声音因子

            // A sound takes over only if it is more than AudioInterrupVolumeFactor times as loud
            // as the current focus. With focus 0.5 and factor 1.2, it must exceed 0.6. With no
            // focus (volume 0), any positive volume wins.
            _currentFocusPerceivedVolume = e.PerceivedVolume;   // 声音可以被感知的容积
            _currentFocus = e.Position;                         // 声音发出的位置
            _currentDestination = e.Position;                   // 当前声音的目的在哪里

            // No leaving the leash! 
            _currentDestination = m_pAI_PoacherLeash.ConstrainMoveToLeash(_currentDestination);

            _hasCurrentFocus = true;                            // 当前的声音焦点
            _bot.RequestStateChange(this);                      // 请求状态的改变



            // This replaces the volume-based deadline set above, so each accepted sound holds
            // attention for 10 seconds.
            m_AttentionUntilTime = Time.time + 10f;     // Set default attention URL, for emergency moves 设置默认的注意URL，紧急调查动作

            // The player has distracted me, block for a while
            // 玩家把我吓了一大跳，暂避一会吧
            if (C_FPSPlayer.m_Instance != null && e.Source == C_FPSPlayer.m_Instance.gameObject)
            {
                //冷却期的时间
                m_InvestigateCooldown = Time.time + m_InvestigateCooldownPeriod;
            }
        }
    }

    /// <summary>
    /// The trap got sprung! lets get this over with.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="trapID"></param>
    public void TrapSprung(Vector3 position, int trapID)
    {
        // Can't take attention from ongoing event
        // 专心于持续的事件，无法分散注意力

        if (m_TrapSprung != -1)
        {
            // Only one trap is handled at a time. The -2 set after firing also blocks new traps
            // until Exit resets the value to -1.
            return;
        }
        // The spring trap animation
        // 开始弹簧陷阱动画
        m_TrapSprung = trapID;

        // Set up timers & shooting direction
        // 设置计时器和射击方向
        SetUpEntryShot(position);

        // AI and investigation
        // 人工智能和调查
        m_AttentionUntilTime = Time.time + AudioAttentionBaseTime + AudioAttentionVolumeFactor * 1f;	// muuuch louder than footsteps, means we'll interrupt on next trigger as well. footsteps can be < 1f

        // With the default factor 1.2, a later sound must exceed 1.2 to pull focus away from the
        // trap.
        _currentFocusPerceivedVolume = 1f;  // muuuch louder than footsteps, means we'll interrupt on next trigger as well. footsteps can be < 1f

        // Current position of trap
        // 陷阱的当前位置
        _currentFocus = position;
        _currentDestination = position;

        // No leaving the leash! 
        _currentDestination = m_pAI_PoacherLeash.ConstrainMoveToLeash(position);

        // The same leash rule as for sounds applies: the bot walks only to the constrained point,
        // while the shot still aims at the trap itself.
        _hasCurrentFocus = true;            // Focus AI object

        // Hurry things along
        _bot.RequestStateChange(this);      // Request state change

        // Set default attention URL, for emergency moves
        // 设置默认的注意URL，紧急调查动作
        m_AttentionUntilTime = Time.time + 10f;
    }



    /// <summary>
    /// Get direction and times for the firing event we'll do after reaching the trap<br />
    /// 方向和次数，火的事件，我们将做到达陷阱后
    /// </summary>
    /// <param name="position"></param>
    public void SetUpEntryShot(Vector3 position)
    {
        // Set up timers & shooting direction 
        // 设置定时器和射击方向
        m_EntryFireTimer = Time.time + 2.0f;
        // The direction runs from the bot to the trap at the moment it springs, and the shot comes
        // 2 s later. A trap at the bot's own position gives a zero direction.
        m_EntryShotDir = position - this.transform.position;
        m_EntryShotDir.Normalize();

        // Nah, change this to false when we're ready to take shot
        // 你最好改变它，当我们准备拍摄的时候是假的
        m_WaitingToTakeEntryShot = false;
    }

    /// <summary>
    /// Fire the shot after reaching the trap
    /// </summary>
    public void FireEntryShot()
    {
        // -2 means the shot was already fired, so a repeat call does nothing.
        if (m_TrapSprung == -2)
        {
            return;
        }

        Ray r = new Ray(this.transform.position, m_EntryShotDir);

        // This will just fire without spending ammo, so no need to reload afterwards
        m_pAI_PoacherAttack._gunInstance.Use(r, this.gameObject);

        // Reload the gun so it can be fired again, pew pew!
        m_pAI_PoacherAttack._ammoInstance.Reload(m_pAI_PoacherAttack._ammoInstance.MaximumClipSize, false);

        // Mark trap as sprung!
        m_TrapSprung = -2;

        Debug.Log("发射陷阱击");
    }


    /// <summary>
    /// Stop following anything, usually we do this when we decide to hunt, since we don't need to investigate anymore<br/>
    /// 调查停止跟随，通常我们这样做，当我们决定狩猎，因为我们不再需要调查。
    /// </summary>
    public void StopInvestigations()
    {
        // Clears the same focus fields as FinishInvestigateState and ends attention now, but does
        // not pause the patrol.
        m_AttentionUntilTime = Time.time;
        _wantToBeActiveUntilTime = Time.time;
        _currentDestination = Vector3.zero;
        _currentFocus = Vector3.zero;
        _currentFocusPerceivedVolume = 0f;       // Since this is a new event, drop the volume of the last event
        _hasCurrentFocus = false;
    }

    /// <summary>
    /// Check for if we're not only investigating something SUPER loud, but also checking/waiting for the true location to reveal itself<br/>
    /// </summary>
    /// <returns>False if our attention span has passed.</returns>
    private bool CheckAttentionSpan()
    {
        // Once attention runs out, the focus volume drops to 0, so the next sound of any positive
        // volume can take over.
        if (Time.time > m_AttentionUntilTime)
        {
            _currentDestination = Vector3.zero;
            _currentFocus = Vector3.zero;
            _currentFocusPerceivedVolume = 0f;       // Since this is a new event, drop the volume of the last event
            _hasCurrentFocus = false;
        }
        return _hasCurrentFocus;
    }


    /// <summary>
    /// This is the main behaviour code 这是主要的行为守则
    /// </summary>
    private void ProcessMovement(C_BotAICore target)
    {
        if (_hasCurrentFocus)
        {
            // Reaching the path end counts as finished even if the bot is still more than 2 units
            // from the destination.
            if (_bot.m_pC_BotNavigator.m_HasReachedPathEnd)
            {
                FinishInvestigateState();
                return;
            }

            if (Vector3.Distance(this.transform.position, _currentDestination) > 2.0f)  // Simple distance test, should add path node hugging here 简单的距离测试，应该在这里添加路径节点拥抱
            {
                _bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
                _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
                return;
            }
            else
            {
                _bot.m_pC_BotNavigator.StopFollowingPath();
                FinishInvestigateState();
            }
        }
        else
        {
            target.m_DesiredMovementDirection = Vector3.zero;
            FinishInvestigateState();
        }
    }



    /// <summary>
    /// Exit investigating state.　退出状态的调查.
    /// </summary>
    private void FinishInvestigateState()
    {
        // Setting this to now makes WantsToBeActive false once the focus flag below is cleared.
        _wantToBeActiveUntilTime = Time.time;

        // Remove all my focus vars
        _currentDestination = Vector3.zero;
        _currentFocus = Vector3.zero;
        _currentFocusPerceivedVolume = 0f;       // Since this is a new event, drop the volume of the last event
        // Needs AI_PoacherPatrol on the same object, since the patrol pause below calls into it
        // directly.
        _hasCurrentFocus = false;

        // Schedule pause after searching, just for now so it doesn't get stuck in a loop by searching the same noise twice
        // 一旦搜索牛逼pause安排，现在不能被在一个循环通过搜索相同的声音两次
        GetComponent<AI_PoacherPatrol>().PausePatrol();
    }






}
