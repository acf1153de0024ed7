using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(C_AudioReceiver))]
[RequireComponent(typeof(C_BotAICore))]

public class AI_HunterInvestigate : C_BasePriorityStateMachineState<C_BotAICore>
{
    /// <summary>
    /// Must not be null; SoundHeard reads its Length for every sound.
    /// </summary>
    public int[] m_IgnoreSoundsFrom;

	public GameObject m_CurrentSoundMaker;
	public Vector3 m_SoundMakerPos;

	public bool m_Idling;

    public float AudioAttentionBaseTime = 5f; // The base period of time a sound will keep the NPC interested in it, regardless of perceived volume.
    public float AudioAttentionVolumeFactor = 1; // The modifier applied on perceived volume.
    public float AudioInterrupVolumeFactor = 1.2f; // A sound has to be this much higher than perceived volume ot interrup on going focus.
    public float m_WaitTimeAtLocation = 5;
    public float m_RepeatedSoundCooldown; // A way of stopping repeated sounds from retriggering the investigate behaviour. Most of the time, this is a result of oversampled sounds.

    public float m_MaxWalkTime = 10;
    public float m_MinWalkTime = 10;

    public float m_InvestigateToRange = 5;

    public float m_IdleTime = 5;

    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public List<AudioClip> m_DuringBarks = new List<AudioClip>();
    public float BarkVolume = 8;
    public float m_DuringBarkInterval = 2;
    private float m_NextDuringBark;

    private C_BotAICore _bot;

    public Vector3 _currentDestination = Vector3.zero;

    private bool _hasCurrentFocus;
    private Vector3 _currentFocus = Vector3.zero;
    private float _currentFocusPerceivedVolume;
    private float _attentionUntilTime;

    public float m_LastSoundInterestBoost;

    public float m_TriggerCooldown;

    public float m_WalkUntilTime;

    // Use this for initialization
    void Start () {
	    _bot = GetComponent<C_BotAICore>();
        GetComponent<C_AudioReceiver>().SoundHeard += SoundHeard;
	}
	
	// Update is called once per frame
	void Update () {
	    
		// Interest boost decays by 1 per second while not idling and is floored at 0.
		if(!m_Idling)
		{
			if (m_LastSoundInterestBoost > 0) 
			{
                m_LastSoundInterestBoost -= (1f * Time.deltaTime);
			}
			else
			{
				m_LastSoundInterestBoost = 0;
			}
		}

		// Idling ends once the repeated-sound cooldown set in GotToSoundSource runs out.
		if(Time.time > m_RepeatedSoundCooldown)
		{

			m_Idling = false;
		}
	}

    public override string StateName
    {
        get { return "Investigate"; }
    }

    public override int Priority
    {
        get { return 50; }
    }

    public override bool WantsToBeActive
    {
        // Priority 50 lets a heard sound take over from roaming (10) and idle (0).
        get { return _hasCurrentFocus; }
    }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);

        target.CopyViewAndMotion(m_ViewAndMotion);
		Debug.Log("调查进入");
        target.m_AllowStrafing = false;
        _bot.m_pCharacter.m_StateIndicator = 3;
		m_Idling = false;

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_NextDuringBark = Time.time + m_DuringBarkInterval + (Random.Range(0f, m_DuringBarkInterval));

        // Coming back from Attack while attention is still running resumes the previous
        // destination with fresh walk timers, without waiting for a new sound.
        if (fromWhichState == "Attack" && Time.time < _attentionUntilTime && m_SoundMakerPos != Vector3.zero)
        {
			m_RepeatedSoundCooldown = 0;
			m_Idling = false;
			_hasCurrentFocus = true;
            SetWalkDurations();

            _bot.m_pC_BotNavigator.NavigateTowards(_currentDestination,m_ViewAndMotion.m_PathNodeHug);
            _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
            return;
        }
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
    {
        base.Act(target);
        if (CheckAttentionSpan())
        {
            ProcessMovement(target);
            CheckDuringBarks();
        }
    }

    public void CheckDuringBarks()
    {
        if (Time.time > m_NextDuringBark)
        {
            _bot.BarkFrom(m_DuringBarks, BarkVolume, false);
            m_NextDuringBark = Time.time + m_DuringBarkInterval + (Random.Range(0f, m_DuringBarkInterval));

        }
    }

    private void SoundHeard(object sender, C_AudioReceiver.SoundHeardEventArgs e)
    {
		//if hearing own sounds it will just be ignored. 
		if(object.ReferenceEquals(e.Source, gameObject)) //目标等于自己直接退出
		{
			return;
		}

        for (int i = 0; i < m_IgnoreSoundsFrom.Length; i++)
        {
            if (e.Type == m_IgnoreSoundsFrom[i])
            {
                return;
            }
        }
        
        //Repeated sounds from the same source are ignored from similar repeated events within m_RepatedSoundCooldown.
		if(e.Source == m_CurrentSoundMaker && Time.time < m_RepeatedSoundCooldown)
		{
			return;
		}
     
		//If the sound heard has sufficient perceived volume to take it's interest away from what it's doing now, then change focus.
        if (e.PerceivedVolume > (_currentFocusPerceivedVolume * AudioInterrupVolumeFactor + m_LastSoundInterestBoost))
        {
		m_CurrentSoundMaker = e.Source;
		m_SoundMakerPos = m_CurrentSoundMaker.transform.position;
			m_RepeatedSoundCooldown = 0;
			m_Idling = false;
			// Example: base 5 s, factor 1 and perceived volume 3 give 8 s of attention.
			_attentionUntilTime = Time.time + AudioAttentionBaseTime + (AudioAttentionVolumeFactor * e.PerceivedVolume);
            _currentFocusPerceivedVolume = e.PerceivedVolume;
            // Boost is 1.5 times the volume, capped at 4, so volume 2 gives 3 and volume 3 gives
            // 4.
            m_LastSoundInterestBoost = (e.PerceivedVolume * 1.5f);

            if(m_LastSoundInterestBoost > 4)
            {
                m_LastSoundInterestBoost = 4;
            }


            _currentFocus = e.Position;
            _currentDestination = e.Position;
            _hasCurrentFocus = true;

            _bot.RequestStateChange(this);
            SetWalkDurations();
        }
    }

    public void StopInvestigations()
    {
        _attentionUntilTime = Time.time;
        _currentDestination = Vector3.zero;
        _currentFocus = Vector3.zero;
        _currentFocusPerceivedVolume = 0f;
        _hasCurrentFocus = false;
    }

    private bool CheckAttentionSpan()
    {
        // Once attention expires the focus is cleared, so WantsToBeActive turns false and a lower
        // state can take over.
        if (Time.time > _attentionUntilTime)
        {
            Debug.Log("Reached the end of my _attentionUntilTime");
            _currentDestination = Vector3.zero;
            _currentFocus = Vector3.zero;
            _currentFocusPerceivedVolume = 0f;
            _hasCurrentFocus = false;
        }
        return _hasCurrentFocus;
    }

    private void ProcessMovement(C_BotAICore target)
    {
        if (_hasCurrentFocus)
        {
			if(m_Idling)
			{
				return;
			}
			
            // Walking is bounded by m_WalkUntilTime; when it runs out the bot behaves as if it had
            // arrived.
            if (Time.time < m_WalkUntilTime)
            {
                // Close enough to the sound, just stop and check the source!
				if(_bot.GetLateralDistance(transform.position, _currentDestination) < m_InvestigateToRange)
				{
				    _bot.m_pC_BotNavigator.StopFollowingPath();
               		GotToSoundSource();
					return;
				}


                // Too stuck to go to the sound, just stop and go into Search state!
                if (_bot.m_pC_BotNavigator.m_HasReachedPathEnd && Time.time > m_TriggerCooldown)
                {
                    GotToSoundSource();
                   _bot.m_pC_BotNavigator.StopFollowingPath();
                    return;
                }

                // otherwise, keep going!
                _bot.m_pC_BotNavigator.NavigateTowards(_currentDestination, m_ViewAndMotion.m_PathNodeHug);
                _bot.m_DesiredFacingDirection = _bot.m_DesiredMovementDirection;
            }
            else
            {
                target.m_DesiredMovementDirection = Vector3.zero;
                GotToSoundSource();

                _bot.m_pC_BotNavigator.StopFollowingPath();
            }
        }
    }

    private void GotToSoundSource()
    {
		// Repeat calls while already idling are ignored, so the cooldown and wait times are set
		// only once.
		if(m_Idling)
		{
			return;
		}
		
		//check if sound maker has not moved.
		if(null != m_CurrentSoundMaker && m_CurrentSoundMaker.transform.position == m_SoundMakerPos)
		{
			m_Idling = true;
			m_RepeatedSoundCooldown = Time.time + m_IdleTime;
			_currentDestination = Vector3.zero;
			_currentFocus = Vector3.zero;
			_currentFocusPerceivedVolume = 0f;
			_attentionUntilTime = Time.time + m_WaitTimeAtLocation;
		}
		
		if(!m_Idling)
		{
			GoToSearchState();
		}
    }

    private void GoToSearchState()
    {
        // Change to search state
        _currentDestination = Vector3.zero;
        _currentFocus = Vector3.zero;
        _currentFocusPerceivedVolume = 0f;
        _hasCurrentFocus = false;
        // Requires an AI_HunterSearch on the same GameObject; the search starts from the bot's
        // current position.
        GetComponent<AI_HunterSearch>().SetSearchPoint(transform.position, Vector3.zero);
    }

    private void SetWalkDurations()
    {
        // Float Random.Range; with both defaults at 10 the walk always lasts exactly 10 seconds.
        m_WalkUntilTime = Time.time + Random.Range(m_MinWalkTime, m_MaxWalkTime);
        m_TriggerCooldown = Time.time + 1;
    }
}
