/*
 * Watches the player's health and runs the death sequence. OnHealthChanged is subscribed while the
 * component is enabled. It either sets a low-health heartbeat flag or, the first time health
 * reaches zero or below, starts death: it disables controls and open windows, measures the ground
 * under the camera, fades the screen red and counts the death. Update fades the heartbeat in or
 * out from that flag. After death starts, it sinks and rolls the camera, fades to black and opens
 * the death menu.
 */
using UnityEngine;

public class C_DeathMonitor : MonoBehaviour {
   

    public C_CharacterHealth CharacterHealth;
   
    public bool m_StartDeath;
 
    public float m_DeathTimer;
    public float m_DyingPeriod;
    public vp_FPSController m_pvp_FPSController;
    public C_FPSPlayer m_pC_FPSPlayer;
    public C_PlayerEquipmentController m_pPlayerEquipmentController;
    public vp_FPSCamera m_pvp_FPSCamera;
    public GameObject m_pCam;
    private float m_FallDir;
    public float m_GroundPosition;
    public bool m_BlackOut;

    public AudioSource m_pAudioSource;

    public AudioClip m_DeathTrumpet;
    public bool m_PlayedTrumpet;

    public float m_HeartBeatVol;
    bool m_MenuUp;

	// Use this for initialization
	void Start () {
        m_StartDeath = false;
        m_PlayedTrumpet = false;
        m_DyingPeriod = 4.0f;
        m_BlackOut = false;
        m_MenuUp = false;
        m_FallDir = 1.5f;
        // Random.Range with ints excludes 100, so only values 51–99 flip the roll to -1.5,
        // slightly under half the time.
        if (Random.Range(0, 100) > 50)
            m_FallDir *= -1.0f;

        m_HeartBeatVol = 0.0f;

        m_pAudioSource.volume = 0.0f;

	}

    void OnEnable()
    {

        CharacterHealth.HealthChanged += OnHealthChanged;
 
    }

    void OnDisable()
    {

        CharacterHealth.HealthChanged -= OnHealthChanged;

    }
    void Update()
    {


        // Within this class m_HeartBeatVol is only set to exactly 1 or 0, so these exact float
        // comparisons act as an on/off flag.
        if (m_HeartBeatVol == 1.0f)
        {

            if (!m_pAudioSource.isPlaying)
                m_pAudioSource.Play();

            // Volume climbs by 0.2 per second up to the named audio layer's volume, so reaching a
            // layer volume of 1 takes about five seconds.
            if (m_pAudioSource.volume < C_AudioLayerManager.GetLayerVolume("玩家系统"))
            {
                m_pAudioSource.volume += 0.2f * Time.deltaTime;
            }
        }
        else
            if (m_HeartBeatVol == 0.0f)
            {

                // Playback stops only after the volume has faded to zero, so the heartbeat trails
                // off instead of cutting out.
                if (m_pAudioSource.volume > 0.0f)
                {
                    m_pAudioSource.volume -= 0.2f * Time.deltaTime;
                }
                else
                    if(m_pAudioSource.isPlaying)
                        m_pAudioSource.Stop();


            }





        if (m_StartDeath)
        {
            Vector3 camerapos = m_pCam.transform.position;

            // The camera drops 3 units per second until it is within half a unit of the height
            // from DropToground, rolling by m_FallDir scaled by frame time.
            if (camerapos.y > m_GroundPosition + 0.5f)
            {
                camerapos.y -= 3.0f * Time.deltaTime;
                m_pCam.transform.position = camerapos;
                m_pCam.transform.RotateAround(transform.forward, m_FallDir * Time.deltaTime);
            }



              // With m_DyingPeriod at 4, the black fade starts about three seconds after death and
              // the menu opens after about four. The two flags make each of these happen once.
              m_DeathTimer -= 1.0f * Time.deltaTime;

              if (m_PlayedTrumpet == false)
              {
                  m_PlayedTrumpet = true;
                  audio.PlayOneShot(m_DeathTrumpet);
              }

              if (m_DeathTimer < 1.0f && m_BlackOut == false)
              {
                   C_ScreenFader.m_Instance.StartFade(new Color(0.0f, 0.0f, 0.0f, 1.0f), 0.4f);
                   m_BlackOut = true;
              }


              if (m_DeathTimer < 0.0f && m_MenuUp == false)
              {
                  C_MenuDead.m_Instance.ActivateMenu();
                  m_MenuUp = true;
              }
        }
    }

   public float DropToground(Vector3 spawnpos)
    {
        Vector3 StoredSpawn = new Vector3(0,-99,0);

        
        Ray ray = new Ray();
        RaycastHit tray = new RaycastHit();
        bool storecheck = true;



        Vector3 StoredSpawnPointAbove = spawnpos;
        // The ray starts at height 500 above the given x/z and runs 600 units down, so it finds
        // terrain between heights 500 and -100. Collider.Raycast tests only the terrain's own
        // collider, so other objects cannot block it. On a miss the result is -99.
        StoredSpawnPointAbove.y = 500.0f;

        ray.origin = StoredSpawnPointAbove;

        ray.direction = new Vector3(0, -1, 0);



        if (C_WorldTerrain.m_Instance.transform.transform.collider.Raycast(ray, out tray, 600.0f))
        {

            StoredSpawn = tray.point;
        }

        return StoredSpawn.y;
    }




    void DisableComponents()
    {
       
        


        if (C_MenuTextReader.m_Instance != null)
        {
            if (C_MenuTextReader.m_Instance.m_ShowMenu == true)
            {
                C_MenuTextReader.m_Instance.CloseWindow();
            }
        }


        if (C_MenuMapRead.m_Instance != null)
        {
            if (C_MenuMapRead.m_Instance.m_ShowMenu > 0)
            {
                C_MenuMapRead.m_Instance.CloseWindow();
            }
        }


        C_PlayerInventoryController playerinvindao = GetComponent<C_PlayerInventoryController>();
        if (playerinvindao != null)
        {


            playerinvindao.HidePlayerInventory();
        }



        m_pvp_FPSController.enabled = false;
        m_pC_FPSPlayer.enabled = false;

        m_pPlayerEquipmentController.enabled = false;
        m_pvp_FPSCamera.enabled = false;

    }



    void OnHealthChanged(object sender, System.EventArgs e)
    {
        if(CharacterHealth.CurrentHealth <= 0)
        {
            if (m_StartDeath == false)
            {
                m_StartDeath = true;
                m_DeathTimer = m_DyingPeriod;
                DisableComponents();
                m_GroundPosition = DropToground(m_pCam.transform.position);;

                C_ScreenFader.m_Instance.StartFade(new Color(0.5f, 0.0f, 0.0f, 1.0f), 0.2f);

                m_HeartBeatVol = 0.0f;


                C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied++;

                C_UIMenuToggler.m_Instance.DisablePlayerUI();
                C_UIMenuToggler.m_Instance.NotifyUiOpened();
            }
        }


        // The heartbeat follows health only while alive: below 25 turns it on, otherwise off. Once
        // dying, the flag is left at 0, so the beat fades out.
        if (m_StartDeath == false)
        {
            if (CharacterHealth.CurrentHealth < 25)
            {

                m_HeartBeatVol = 1.0f;
                
            }
            else
            {
                m_HeartBeatVol = 0.0f;
            }

          
        }

    }
}
