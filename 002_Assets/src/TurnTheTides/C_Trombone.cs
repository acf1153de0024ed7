using UnityEngine;

public class C_Trombone : MonoBehaviour {

    public bool m_IsEnabled;
    public GameObject m_pSlide;
    public float m_SlidePos;
    public float m_SlidePosZ;
    public bool m_IsOn;

    public C_PlayerEquipmentController m_pC_PlayerEquipmentController;

    public float m_PitchRange = 1;
    public AudioClip[] Notes;
    
    public float m_AISoundVol = 80;
    public float m_AIPulse;

    void OnEnable()
    {
        if (m_pSlide == null)
        {
            m_pSlide = transform.FindChild("Handle").gameObject;
        }

        // OnEnable runs ToggleOff, so m_pC_PlayerEquipmentController must already be assigned.
        m_SlidePosZ = m_pSlide.transform.position.z;
        
        m_IsEnabled = true;
        // The slide resets to its closed position of 1 on every enable.
        m_SlidePos = 1;
        ToggleOff();
    }
    
    void OnDisable()
    {
        m_IsEnabled = false;
        ToggleOff();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // just bail if the tool isn't watching for input.
        if (!m_IsEnabled)
        {
            return;
        }

        // check to see if the player pressed fire while we are watching for input..
        if(cInput.GetKeyDown("Fire") && C_FPSPlayer.m_Instance.enabled)
        {
            // if we're off, turn it on
            if (false == m_IsOn)
            {
                ToggleOn();
            }
            else
            {
                ToggleOff();
            }
        }

        // stop here if the trombone is off
        if (!m_IsOn)
        {
            return;
        }

        // translate up and down input
        if (cInput.GetKey("放大/装备下一步") && 1.5 > m_SlidePos)
        {
            // The slide stays within roughly 1 to 1.5, moving 0.05 per frame while a key is held.
            m_SlidePos += 0.05f;
        }
        if (cInput.GetKey("缩小/装备上一页") && 1 < m_SlidePos)
        {
            m_SlidePos -= 0.05f;
        }

        // make your sounds here
        audio.pitch = 2.5f - (m_SlidePos * m_PitchRange);

        // move the slider while playing
        Vector3 pos = m_pSlide.transform.localPosition;

        // Local z runs 0 to 0.5 as the slide goes 1 to 1.5. Pitch is 2.5 minus slide times
        // m_PitchRange: with a range of 1, that is 1.5 closed and 1.0 fully out.
        pos.z = m_SlidePos - 1;

        m_pSlide.transform.localPosition = pos;

        // don't make noise if the timer is still going
        if (Time.time < m_AIPulse)
        {
            return;
        }
        // AI hear the trombone at most once per second while it is playing.
        m_AIPulse = Time.time + 1;

        C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_AISoundVol);


	}

    void ToggleOn()
    {
        // turn it on
        m_IsOn = true;
        // Equipment scrolling stays off while playing; ToggleOff restores it.
        m_pC_PlayerEquipmentController.m_CanScroll = false;

        // play a random note
        audio.clip = Notes[Random.Range(0, Notes.Length)];
        // Notes must hold at least one clip. A random one plays on each switch-on, and the slide
        // bends its pitch.
        audio.Play();
    }

    void ToggleOff()
    {
        // turn it off
        m_pC_PlayerEquipmentController.m_CanScroll = true;
        m_IsOn = false;

        // stop the note
        audio.Stop();
    }
}
