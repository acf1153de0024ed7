/*
 * Models a mantrap that, after a short arming delay, snaps shut on the first character or hare
 * within m_TrapSize while it stands upright. Boars and hares break it, and poachers and rangers
 * are let go. Anything else is held: the trap sends OnTrapped and makes a TrapSnap sound, and for
 * the player it follows them until m_TrappedTime runs out. AI_PoacherPatrol reads m_pVictim to
 * tell when the player is caught.
 */
using UnityEngine;

public class C_ManTrap : C_Interactive 
{
    public GameObject m_pLeftTrap;
    public GameObject m_pRightTrap;
    public float m_TrapSize = 2.0f;
    public bool m_TrapClosed;
    private float m_TimeToRelease;
    public GameObject m_pVictim;
    public float m_TrappedTime = 3.0f;
    public float m_TrappedPrepTime = 2.0f;
    public GameObject m_pBreakTrap;
    public float BroadcastVolume = 20.0f;
    /// <summary>
    /// Compared with FACTION.kPLAYER; a player-owned trap adds non-player catches to the game
    /// stats.
    /// </summary>
    public int m_Owner = 1; // else its a victim of hunter rough and tumble
	// Use this for initialization
	void Start () 
	{
        m_TrapClosed = false;
        m_pVictim = null;
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (!m_TrapClosed)
        {
            // Only a trap tilted less than 90 degrees from upright can catch anything.
            if (Vector3.Angle(Vector3.up, transform.up) < 90.0f)
            {
                CheckForVictims();
            }
        }
        else
        {
            if (m_pVictim != null)
            {
                // Only the object named P_PlayerSystem is followed, with the trap kept 1 unit
                // below it.
                if (m_pVictim.name == "P_PlayerSystem") // ie its the player
                {
                    Vector3 newPos = m_pVictim.transform.position;
                    transform.position = new Vector3(newPos.x, newPos.y - 1.0f, newPos.z); // stick trap into player...
                }
                    

            }

            // On release the trap unparents and drops its victim but stays closed, so it never
            // checks for victims again.
            if (Time.time > m_TimeToRelease)
            {
                transform.parent = null;
                m_pVictim = null;
            }
        }
	}

    void CheckForVictims()
    {
        // Arming delay: m_TrappedPrepTime, 2 s by default, counts down before any check.
        if (m_TrappedPrepTime > 0.0f)
        {
            m_TrappedPrepTime -= Time.deltaTime;
            return;
        }

        // The player
        float dist;
        Vector3 victimPos;
        // Characters are checked before hares, and the first one within m_TrapSize wins.
        foreach(C_Character c_char in C_Character.C_CharacterList.Characters)
        {
            victimPos = c_char.gameObject.transform.position;
            dist = Vector3.Distance(transform.position, victimPos);
            if (dist < m_TrapSize)
            {
                CloseTrap(c_char.gameObject);
                return;
            }
        }
        
        // Wildlife
        if (C_WildLifeManager.m_Instance == null)
            return;

        for (int j = 0; j < C_WildLifeManager.m_Instance.m_Hares.Length; j++)
        {
            if (C_WildLifeManager.m_Instance.m_Hares[j] != null)
            {
                victimPos = C_WildLifeManager.m_Instance.m_Hares[j].transform.position;
                dist = Vector3.Distance(transform.position, victimPos);

                if (dist < m_TrapSize)
                {
                    CloseTrap(C_WildLifeManager.m_Instance.m_Hares[j]);
                    return;
                }
            }
        }
        
    }

    /// <summary>
    /// Sends OnReleased to the victim and zeroes the release time, so Update's closed branch
    /// unparents the trap on its next pass.
    /// </summary>
    public void DisableTrap()
    {
        if(m_pVictim != null)
            m_pVictim.BroadcastMessage("OnReleased", 0, SendMessageOptions.DontRequireReceiver);
        m_pVictim = null;
        m_TimeToRelease = 0.0f;
        
    }

    /// <summary>
    /// Plays the trap's clip, moves to the victim's x and z at the trap's own height, spawns
    /// m_pBreakTrap there and destroys this trap.
    /// </summary>
    void BreakTrap(GameObject victim)
    {
        C_AudioLayerManager.PlayClipAtPoint("玩家装备", audio.clip, transform.position);

        // sticking man trap through player so this positions it on the floor when the player is displaced
        Vector3 playerPos = victim.transform.position;
        playerPos.y = transform.position.y;
        transform.position = playerPos;

        Instantiate(m_pBreakTrap, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void CloseTrap(GameObject victim)
    {
         
        m_pVictim = victim;

        // disable capture code
        transform.GetComponent<BoxCollider>().isTrigger = true;
        // With the rigidbody gone and the box a trigger, the trap no longer collides physically.
        Destroy(transform.rigidbody);

        C_Character c = victim.GetComponent<C_Character>();
        if(c != null)
        {
            if (c.m_Faction == (int)C_Character.FACTION.kBOAR)
            {
                BreakTrap(victim);
                return;
            }
            else if (c.m_Faction == (int)C_Character.FACTION.kHARE)
            {
                BreakTrap(victim);
                return;
            }
            else if (c.m_Faction == (int)C_Character.FACTION.kPOACHER)
            {
                // Poachers and rangers leave the trap open with no victim, though it has already
                // lost its rigidbody.
                m_pVictim = null;
                return;
            }
            else if (c.m_Faction == (int)C_Character.FACTION.kRANGER)
            {
                m_pVictim = null;
                return;
            }
            else if (c.m_Faction != (int)C_Character.FACTION.kPLAYER && m_Owner == (int)C_Character.FACTION.kPLAYER)
            {
                C_GameStatsManager.m_Instance.m_GameStatsData.m_TrapsSprung += 1;
            }
        }

        // Update State...
        m_TrapClosed = true;
        m_pLeftTrap.animation.Play();
        m_pRightTrap.animation.Play();
        this.audio.Play();

        // When the trap closes, recentre it on the victim, but near the floor
        Vector3 entranapPos = victim.transform.position;
        entranapPos.y = transform.position.y + 0.2f;
        transform.position = entranapPos;

        // Snaps to the left foot bone when the victim has that hierarchy; otherwise the recentred
        // position stays.
        Transform ankleBone = victim.transform.Find("HunterModel/hunterRoot/hunterPelvis/hunterHips/hunterThighLeft/hunterShinLeft/hunterFootLeft");
        if (ankleBone != null)
        {
            transform.position = ankleBone.position;
        }
        else
        {
            Debug.Log("无法找到可结合的变形体!");
        }

        // Make sound
        C_AudioBroadcaster.MakeSound(gameObject, transform.position, BroadcastVolume, (int)C_AudioBroadcaster.TYPE.TrapSnap);

        victim.BroadcastMessage("OnTrapped", m_TrappedTime, SendMessageOptions.DontRequireReceiver);
        // Example: m_TrappedTime 3 on a trap closing at t=20 releases the victim once t passes 23.
        m_TimeToRelease = Time.time + m_TrappedTime;

        
    }

}
