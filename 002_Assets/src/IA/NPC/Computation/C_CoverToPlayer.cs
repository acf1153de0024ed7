/*
 * Each frame, this estimates how much cover lies between this object and a target. It steps along
 * the straight line between them and adds up weighted detail-layer values sampled in a square
 * around each step. Update calls CalculateCover, which rebuilds m_CurrentCoverLevel and
 * m_CurrentStepsAway from zero. CoverAtSpot reads the detail layers in C_WorldMaps and
 * bounds-checks them against the boundary size in C_WorldGraph. When m_BothWays is set, a second
 * walk runs from this object toward the target and adds to the same totals.
 */
using UnityEngine;

public class C_CoverToPlayer : MonoBehaviour
{
    public Transform m_pTargetTransform;
    public float m_CurrentCoverLevel;
    public int m_CurrentStepsAway;
    /// <summary>
    /// Weight for each detail layer, by layer index; layers past the end of this array add nothing.
    /// </summary>
    public float[] m_DetailCoverLevel;

    public float m_StepSize = 1.0f;
    public float m_MaxNumSteps = 10.0f;
    public int m_DetailSampleRadius = 1;
    public bool m_BothWays = true;

    void Start()
    {

    }

    void Update()
    {
        CalculateCover();
    }

    void CalculateCover()
    {
        // Reset before the null check, so a missing target reports zero cover instead of the
        // previous frame's value.
        m_CurrentCoverLevel = 0.0f;

        if (m_pTargetTransform == null)
        {
            return;
        }

        Vector3 startPosition = m_pTargetTransform.position;
        Vector3 direction = transform.position-startPosition;

        direction = direction.normalized;
        direction *= m_StepSize;

        int steps = 0;
        
        bool done = false;

        m_CurrentStepsAway = 0;

        // Samples before testing, so the first sample is the target's own position. With
        // m_MaxNumSteps 10, it stops after 11 samples at most.
        while (!done)
        {
            m_CurrentCoverLevel += CoverAtSpot(startPosition);

            startPosition += direction;

            steps++;
            
            if (steps > m_MaxNumSteps)
            {
                done = true;
            }       

            // Tested after advancing, so a spot within two step sizes of this object is never
            // sampled.
            if (Vector3.Distance(startPosition, transform.position) < m_StepSize * 2.0f)
            {
                done = true;
            }       

        }

        // Adds the number of spots sampled in the first walk.
        m_CurrentStepsAway += steps;

        if (m_BothWays)
        {
            startPosition = transform.position;
            direction = m_pTargetTransform.position - startPosition;

            direction = direction.normalized;
            direction *= m_StepSize;

            done = false;
            steps = 0;
            
            while (!done)
            {
                m_CurrentCoverLevel += CoverAtSpot(startPosition);

                startPosition += direction;

                steps++;
            
                if (steps > m_MaxNumSteps)
                {
                    done = true;
                }   

                if (Vector3.Distance(startPosition, m_pTargetTransform.position) < m_StepSize * 2.0f)
                {
                    done = true;
                }   
            }

            m_CurrentStepsAway += steps;
        }
    }

    /// <summary>
    /// Adds every layer's value at every cell of a (2r+1) by (2r+1) square; r = 1 gives 9 cells per
    /// layer. The int cast truncates spot x and z toward zero.
    /// </summary>
    public float CoverAtSpot(Vector3 spot)
    {
        float coverLevel = 0.0f;

        int x,y;

        int sampleRadius = m_DetailSampleRadius;

        // Magenta cross of radius r, shown in the scene view at each sampled spot.
        Debug.DrawLine(new Vector3(spot.x, spot.y, spot.z - sampleRadius), new Vector3(spot.x, spot.y, spot.z + sampleRadius), Color.magenta);
        Debug.DrawLine(new Vector3(spot.x - sampleRadius, spot.y, spot.z), new Vector3(spot.x + sampleRadius, spot.y, spot.z), Color.magenta);

        float detailLevel = 0.0f;
        float detailCoverLevel = 0.0f;

        float avg = 1.0f;


        if (C_WorldMaps.m_Instance != null)
        {
            if (C_WorldMaps.m_Instance.m_DetailLayers != null)
            {
                for (int i = 0; i < C_WorldMaps.m_Instance.m_DetailLayers.Length; i++)
                {
                    for (int x1 = -m_DetailSampleRadius; x1 <= m_DetailSampleRadius; x1++)
                    {
                        for (int z1 = -m_DetailSampleRadius; z1 <= m_DetailSampleRadius; z1++)
                        {
                            x = ((int)spot.x + x1);
                            y = ((int)spot.z + z1);

                            // Cells outside 0 to boundary size minus one are skipped on either
                            // axis.
                            if ((x >= 0) && (x < C_WorldGraph.m_Instance.m_BoundarySize) && (y >= 0) && (y < C_WorldGraph.m_Instance.m_BoundarySize))
                            {
                                // The world z coordinate is the first index of the detail array.
                                detailLevel = C_WorldMaps.m_Instance.m_DetailLayers[i].detail[y, x];

                                if (i < m_DetailCoverLevel.Length)
                                {
                                    detailCoverLevel = m_DetailCoverLevel[i];
                                }
                                else
                                {
                                    detailCoverLevel = 0.0f;
                                }

                                detailLevel *= detailCoverLevel;

                                coverLevel += detailLevel;
                            }
                        }
                    }
                }
            }
        }

        return coverLevel;
    }
}
