/*
 * Animates a raven that walks and idles on the ground until the player comes within m_SpookedRange
 * or it hears a sound, then takes off and flies until it is destroyed. m_State holds a number: 1
 * idle, 2 walking, 3 waiting to take off, 4 flying, 99 gone. Update runs NextPhase whenever
 * _nextPhaseTime passes, to switch behaviour or re-aim; otherwise it moves the controller for the
 * current state. Taking off broadcasts a sound, which can make other ravens flee too.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(C_AudioReceiver))]
public class C_Raven : MonoBehaviour
{
	public int m_State;
	public Vector3 m_Dest;
	public Vector3 m_Dir;
	public float m_WalkSpeed;
	public float m_FlightSpeed;
	public float m_TurnSpeed;
	public float m_LeashRange;
	public float m_SpookedRange;
	public Transform m_pPlayer;
	public float m_Angle;	
	public Vector3 m_LeashPoint;	
	public float m_NoticeTimer;
	
	public float BroadcastVolume = 15f;
	
    private CharacterController _controller;
	private static readonly Vector3 _gravityMove = new Vector3(0f, -0.5f, 0f);
    private float _spookedRangeSquared;
		
	public AudioClip m_FlyOffSound;
	public Vector3 m_LastPos;

    private float _nextPhaseTime;
    /// <summary>
    /// float.MaxValue keeps the flight deadline out of reach until StartFlight sets it.
    /// </summary>
    private float _dieTime = float.MaxValue;
	
	
	// Sounds named below will be ignored. Note that we can only have one Raven ignore another Raven
	// because we don't have any unique ID's.
	public int[] m_IgnoreSoundsFrom;
	
	void Start()
    {
        _controller = GetComponent<CharacterController>();
        _spookedRangeSquared = m_SpookedRange * m_SpookedRange;
        // The first player check comes 5 seconds after start, and later checks come once a second.
        m_NoticeTimer = 5.0f;
		m_State = 2;
		NextWalkDest();	
		PlayAnim("Idle_Ground");	
		m_FlightSpeed = Random.Range(10.0f,18.0f);
        m_LeashPoint = transform.position;

        if(m_LeashRange == 0.0f)
        {
			// Some default value!
            m_LeashRange = 5.0f;
        }

		animation["Walk"].speed = 1.5f;
		animation["Idle_Eat_Ground"].speed = 1.5f;
		animation["Idle_Ground"].speed = 1.5f;
		animation["Idle_Branch"].speed = 1.5f;
		animation["Eat"].speed = 1.5f;
		animation["Flight"].speed = 3.5f;
		_nextPhaseTime = Time.time + Random.Range(2, 4);
		// Needs an object named P_PlayerSystem in the scene; if Find returns null, reading
		// transform throws.
		m_pPlayer = GameObject.Find("P_PlayerSystem").transform;
		
		GetComponent<C_AudioReceiver>().SoundHeard += SoundHeard;
	}

    private void SoundHeard(object sender, C_AudioReceiver.SoundHeardEventArgs e)
    {
        if (e.Source == gameObject)
        {
            return;
        }

        for (int index = 0; index < m_IgnoreSoundsFrom.Length; index++)
        {
            if (e.Type == m_IgnoreSoundsFrom[index])
            {
                return;
            }
        }
        FlyAway();
    }

    void Update()
    {
        if (transform.position.y < 0f)
        {
            EndOfFlight();
        }
		UpdatePhase();
	
	}
	
	private void UpdatePhase()
    {
        // once a second, check to see if the player is within range.
		if(m_pPlayer != null && m_State < 3 && m_NoticeTimer > 0 )
        {
			m_NoticeTimer -= Time.deltaTime;
			if(m_NoticeTimer <= 0.0f)
			{
				m_NoticeTimer = 1.0f;
			    if ((m_pPlayer.position - transform.position).sqrMagnitude < _spookedRangeSquared)
                {
					FlyAway();
					return;
				}
			}
		}       
        // In state 3, NextPhase matches no branch and neither movement block runs, so the raven
        // stays still until the coroutine sets state 4.
        if(_nextPhaseTime < Time.time)
        {
			NextPhase();
            return;
        }

        if(m_State == 2)
        	_controller.Move(_gravityMove);
		
        if (m_State == 2)
        {
            Vector3 relativePos = m_Dest - transform.position;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(relativePos), m_TurnSpeed * Time.deltaTime);
			transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
			m_Dir.y = -0.5f;
			// Setting y to -0.5 on the normalised heading adds a steady downward pull on top of
			// _gravityMove.
			_controller.Move(m_Dir * (Time.deltaTime * m_WalkSpeed));
			float distanceToDest = (transform.position - m_Dest).sqrMagnitude;
            if (distanceToDest < 1)
            {
				NextWalkDest();
			}
		}
        if (m_State == 4)
        {
			Vector3 relativePos = m_Dest - transform.position;	
			// Values 71..99 of 0..99, about 29 percent of frames, re-roll the wing speed to
			// between 2.5 and 5.5.
			if(Random.Range(0,100) > 70)
			{
				animation["Flight"].speed = 2.5f + Random.Range(0.0f,3.0f);
			}
			
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(relativePos), m_TurnSpeed * Time.deltaTime);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            _controller.Move(m_Dir * (Time.deltaTime * m_FlightSpeed));
			PlayAnim("Flight");

            if (_dieTime < Time.time)
            {
                EndOfFlight();
            }
        }
	}

    /// <summary>
    /// Re-aims 100 units away horizontally along m_Angle. If the height changed by less than 0.5
    /// since the last re-aim, the raven turns about 160 to 199 degrees; otherwise it drifts by
    /// -30..29 degrees. m_Dest.y keeps its value from StartFlight, so the heading still moves
    /// toward that height.
    /// </summary>
    private void ChangeFlightDest()
    {
        if (Mathf.Abs(m_LastPos.y - transform.position.y) < 0.5f)
        {
            m_Angle += 180 + Random.Range(-20, 20);
        }
        else
        {
            m_Angle += Random.Range(-30, 30);
        }
        m_LastPos = transform.position;
        m_Dest.x = transform.position.x;
        m_Dest.x += 100 * Mathf.Cos(m_Angle * Mathf.Deg2Rad);
        m_Dest.z = transform.position.z;
        m_Dest.z += 100 * Mathf.Sin(m_Angle * Mathf.Deg2Rad);
        m_Dir = m_Dest - transform.position;
        m_Dir = m_Dir.normalized;
	}

    private void NextPhase()
    {
        // From idle, values 11..99 of 0..99, about 89 percent, switch to walking.
        if(m_State == 1)
        {
            if(Random.Range(0,100) > 10)
			{
				m_State = 2;
				NextWalkDest();
				return;
			}
			int anim = Random.Range(0,4);
			if(anim == 0)
				PlayAnim("Eat");
			if(anim == 1)
				PlayAnim("Idle_Eat_Ground");
			if(anim == 2)
				PlayAnim("Idle_Ground");
			if(anim == 3)
				PlayAnim("Idle_Branch");
			// Integer Range excludes the top value, so the next phase comes after 2 or 3 seconds.
			_nextPhaseTime = Time.time + Random.Range(2, 4);
		}
		
		if(m_State == 2)
		{
			if(Random.Range(0,100) > 50)
			{
				m_State = 1;
				PlayAnim("Idle_Ground");
				return;
			}
			NextWalkDest();
			_nextPhaseTime = Time.time + Random.Range(2, 4);
		}
		
		if(m_State == 4)
		{
			ChangeFlightDest();
			// Range(0, 2) gives 0 or 1, so a flying raven re-aims on the next frame or one second
			// later.
			_nextPhaseTime = Time.time + Random.Range(0,2);
		}
	}

    /// <summary>
    /// After the delay, aims 50 units away on a random whole-degree bearing and 20 to 29 units up.
    /// It starts the take-off and sets a 10-second deadline after which the flight update destroys
    /// the raven.
    /// </summary>
    IEnumerator StartFlight(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        float range = 50;
        m_Dest = transform.position;
        m_Angle = Random.Range(0, 360);
        m_Dest.x += range * Mathf.Cos(m_Angle * Mathf.Deg2Rad);
        m_Dest.z += range * Mathf.Sin(m_Angle * Mathf.Deg2Rad);
        m_Dest.y += Random.Range(20, 30);
        m_Dir = m_Dest - transform.position;
        m_Dir = m_Dir.normalized;
        PlayAnim("Take_Off");
        _nextPhaseTime = Time.time + Random.Range(1, 3);
        _dieTime = Time.time + 10.0f;

        if (audio.enabled)
        {
            audio.PlayOneShot(m_FlyOffSound);
        }

        // Type -1 equals TYPE.Raven, so a raven listing -1 in m_IgnoreSoundsFrom does not react
        // when others take off.
        C_AudioBroadcaster.MakeSound(gameObject, transform.position, BroadcastVolume, -1);
        m_State = 4;
        m_LastPos = transform.position;
    }
	
	private void FlyAway()
    {
		// States 3 and above are already leaving, so repeat triggers during the take-off delay
		// start no second coroutine.
		if(m_State >= 3) 
        {
            return;
        }
		m_State = 3;
        StartCoroutine(StartFlight(Random.Range(0.0f,1.0f)));
    }

    private void EndOfFlight()
    {
        m_State = 99;
        Destroy(gameObject);
    }

    /// <summary>
    /// Samples a point in a square of half-width m_LeashRange / 2 around the current position,
    /// repeating while it lies farther than m_LeashRange. With a leash of 5 the offsets stay within
    /// ±2.5, at most about 3.54 away, so the first sample passes.
    /// </summary>
    private void NextWalkDest()
    {
        PlayAnim("Walk");
        float debug = 1000;
        float range = m_LeashRange / 2.0f;

        while (debug > m_LeashRange)
        {
            m_Dest = transform.position;
            m_Dest.x += Random.Range(-range, range);
            m_Dest.z += Random.Range(-range, range);

            debug = Vector3.Distance(m_Dest, transform.position);
        }
        m_Dir = m_Dest - transform.position;
        m_Dir = m_Dir.normalized;
    }

    private void PlayAnim(string which)
    {
        // Skipping a clip that is already playing lets the flight update request it every frame
        // without restarting the crossfade.
        if (animation.IsPlaying(which))
        {
            return;
        }
        animation.CrossFade(which, 0.2f, PlayMode.StopAll);
    }
}
