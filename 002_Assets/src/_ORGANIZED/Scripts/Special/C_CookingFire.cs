/*
 * Runs a fire through three phases: StartFire lights it for m_MaxBurningTime seconds with sound,
 * light and a crackle sent through C_AudioBroadcaster every second; when the burn time runs out
 * the flames fade over a 3-second cooldown; EndFire then turns everything off. m_Cooldown is -1
 * whenever no fade is in progress.
 */
using UnityEngine;

public class C_CookingFire : C_Interactive
{
	// Use this for initialization
	void Start ()
    {
        EndFire();
		m_Cooldown = -1;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(m_IsLit == true)
        {
            if(m_BurningTime > 0)
            {
                m_BurningTime -= 1f * Time.deltaTime;
            }
            else
            {
                // StopFire runs every frame of the fade, but its -1 check sets the 3-second
                // cooldown only on the first frame.
                StopFire();

                if(m_Cooldown > 0f)
                {
                    m_Cooldown -= 1f * Time.deltaTime;
                    // Alpha is the remaining cooldown divided by 3, going from 1 at the start of
                    // the fade to 0 at its end; with 1.5 seconds left it is 0.5.
                    m_pFireParticles.renderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, m_Cooldown/3f));
                    
                }
                else
                {
                    EndFire();
                }
            }
        }
	}

    public void StartFire()
    {
        m_IsLit = true;
        m_pFireParticles.SetActiveRecursively(true);
        audio.volume = C_AudioLayerManager.GetLayerVolume("世界杂项"); 
        m_BurningTime = m_MaxBurningTime;
        InvokeRepeating("Crackle", 1f, 1f);
        audio.Stop();
        audio.Play();
        m_pFireParticles.renderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 1f));
        gameObject.GetComponent<Light>().enabled = true;
    }

    public void StopFire()
    {
        if(m_Cooldown == -1)
        {
            m_Cooldown = 3f;
        }
        CancelInvoke("Crackle");
    }

    public void EndFire()
    {
        m_IsLit = false;
        m_pFireParticles.SetActiveRecursively(false);
        audio.volume = 0;
        audio.Stop();
        gameObject.GetComponent<Light>().enabled = false;
        m_Cooldown = -1;
    }

    void Crackle()
    {
        C_AudioBroadcaster.MakeSound(gameObject, transform.position, m_FireVolume, 0);
    }
    public bool m_IsLit;

    public float m_BurningTime;
    public float m_MaxBurningTime;
    public float m_FireVolume;


    public GameObject  m_pSmokeParticles; 
    public GameObject m_pFireParticles;
    public float m_Cooldown;


}
