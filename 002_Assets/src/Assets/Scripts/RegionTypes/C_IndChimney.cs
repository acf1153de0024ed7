/*
 * On start, turns off particle emission 49 times in 100 (rolls 51–99).
 */
using UnityEngine;

public class C_IndChimney : MonoBehaviour
{
    public  ParticleSystem m_pParticles;

    void Start()
    {
        if (Random.Range(0,100) > 50)
        {
            m_pParticles.enableEmission = false;
        }
    }
}
