/*
 * Animates a pair of eyes that wander randomly until the attack state on the same object becomes
 * active, then track the player. Each eye runs its own Invoke loop that picks a new random yaw and
 * height offset after a random delay, and that loop stops once attacking. Every frame, Update pins
 * both eyes to their anchors, picks a look target for each, and eases the rotation toward it.
 */
using UnityEngine;

public class C_GooglyEyes : MonoBehaviour 
{
	//
	public GameObject	m_pLeftEye;
	public GameObject	m_pRightEye;
	public Transform	m_LeftAnchor;
	public Transform	m_RightAnchor;
	public Quaternion	m_LeftEyeTarget;
	public Quaternion	m_RightEyeTarget;
	public float		m_LeftEyeOffsetRot			=	0f;
	public float		m_RightEyeOffsetRot			=	0f;
	public float		m_LeftEyeOffsetY			=	0f;
	public float		m_RightEyeOffsetY			=	0f;
	
	public float		m_EyeLateralAngleOffset		=	90f;
	public float		m_EyeVerticalUnitOffset		=	1f;
	/// <summary>
	/// Lower and upper bounds, in seconds, of the random wait between two wander offsets.
	/// </summary>
	public float		m_QuickestFlick				=	1f;
	public float		m_SlowestFlick				=	2f;
//
	public bool	        m_IsAttacking;
	public AI_LandownerAttack m_pAI_LandownerAttack;
	public Transform	m_pHead;
	//
	void	Start()
	{
		m_pAI_LandownerAttack	=	GetComponent<AI_LandownerAttack>();
		m_IsAttacking     =   false;
		// Zero-delay Invokes start two independent loops, so the eyes move out of step.
		Invoke("MoveLeftEye", 0f);
		//
		Invoke("MoveRightEye", 0f);
	}
	
	void MoveLeftEye()
	{
		// Yaw offset of up to 60° either way; the vertical offset is always negative, so the eyes
		// look downward.
		m_LeftEyeOffsetRot  =    UnityEngine.Random.Range(-60f,60f);
		m_LeftEyeOffsetY    =    UnityEngine.Random.Range(-1.5f,-0.5f);
		// Once attacking, the loop is not rescheduled, and nothing shown sets m_IsAttacking back
		// to false.
		if(!m_IsAttacking)
			Invoke("MoveLeftEye", UnityEngine.Random.Range(m_QuickestFlick, m_SlowestFlick));
	}
	void MoveRightEye()
	{
		m_RightEyeOffsetRot =   UnityEngine.Random.Range(-60f,60f);
		m_RightEyeOffsetY   =   UnityEngine.Random.Range(-1.5f,-0.5f);
		if(!m_IsAttacking)
			Invoke("MoveRightEye", UnityEngine.Random.Range(m_QuickestFlick, m_SlowestFlick));
	}
	
	void LookAtPlayer(){}
	
	void	Update()
	{
		m_pLeftEye.transform.position = m_LeftAnchor.position;
		m_pRightEye.transform.position = m_RightAnchor.position;
		//
		if(!m_IsAttacking && m_pAI_LandownerAttack.m_BeActive)
			m_IsAttacking = true;
		//
		//	SET LOOK TARGETS
		//
		else
		{
		    Vector3 EyeTarget   =   C_FPSPlayer.m_Instance.transform.position;
		    // Aims one unit below the player's position.
		    EyeTarget.y         -=  1;
		    Vector3 Direction       =   EyeTarget - m_pLeftEye.transform.position;
  	        m_LeftEyeTarget         =   Quaternion.LookRotation(Direction);
  	        Direction       =   EyeTarget - m_pRightEye.transform.position;
  	        m_RightEyeTarget         =   Quaternion.LookRotation(Direction);
		}
		
		if(!m_IsAttacking)
        {
		    float HeadAngle         =   transform.eulerAngles.y;
		    float Radians           =   0f;
		    //
  	        Radians                 =   HeadAngle + m_LeftEyeOffsetRot;
  	        Radians                 *=  Mathf.Deg2Rad;
		    //
  	        Vector3 RandomEyePos    =   new Vector3
  	                                    (   1f * Mathf.Sin(Radians),
  	                                        m_LeftEyeOffsetY,
  	                                        1f * Mathf.Cos(Radians)
  	                                    );
  	        m_LeftEyeTarget         =   Quaternion.LookRotation(RandomEyePos);
  	        
  	        Radians                 =   HeadAngle + m_RightEyeOffsetRot;
  	        Radians                 *=  Mathf.Deg2Rad;
  	        RandomEyePos            =   new Vector3
  	                                    (   1f * Mathf.Sin(Radians),
  	                                        m_RightEyeOffsetY,
  	                                        1f * Mathf.Cos(Radians)
  	                                    );
  	        m_RightEyeTarget        =   Quaternion.LookRotation(RandomEyePos);
		}
		//
		//	PERFORM MOTION INTERPOLATION
		//
  	    m_pLeftEye.transform.rotation   = Quaternion.Lerp( m_pLeftEye.transform.rotation,
  	                                                       m_LeftEyeTarget,
  	                                                       5f * Time.deltaTime
  	                                                     );
  	    m_pRightEye.transform.rotation  = Quaternion.Lerp( m_pRightEye.transform.rotation,
  	                                                       m_RightEyeTarget,
  	                                                       5f * Time.deltaTime
  	                                                     );
	}
}
