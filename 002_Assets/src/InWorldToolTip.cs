/*
 * Floats a prompt above an object. It bobs the prompt up and down around its starting height and
 * turns it about the vertical axis to face the main camera. The text refreshes every frame with
 * the current Interact binding.
 */
using UnityEngine;

public class C_InWorldToolTip : MonoBehaviour
{
	//stuff
	public Camera 		m_pPlayerCam;
	public float		m_BounceAmount = 1.0f;
	public float		m_BounceSpeed = 1.0f;
	public float		m_Y;
	public Color		m_Color;
	public bool			m_RelativeHeight;
	
	public SpriteText	m_pSpriteText;
	
	void Start () 
	{
		FindComponents();
		// m_Y is the base height the bob oscillates around.
		m_Y = transform.position.y;
	}
	
	void FindComponents()
	{
		//find cam
		GameObject maincam = GameObject.Find("MainCamera");
		if(maincam != null)
		{
			m_pPlayerCam = maincam.camera;
		}
		
		
		m_pSpriteText = GetComponent<SpriteText>();
		renderer.material.SetColor("_Color", m_Color);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_pPlayerCam == null)
		{
			 return;	
		}
		
		
		Vector3 pos = transform.position;
		//Change text
		m_pSpriteText.Text = "检查该项\n按[" + cInput.GetText("Interact") + "]键";
		// With amount 1 and speed 1, y swings between m_Y - 1 and m_Y + 1, one cycle every 2π
		// seconds.
		pos.y = m_Y + (m_BounceAmount * Mathf.Sin(Time.time * m_BounceSpeed));
		transform.position = pos;


		Vector3 delta = m_pPlayerCam.transform.position - transform.position;
		delta.x = 0.0f;
		delta.z = 0.0f;
		// Zeroing x and z leaves only the height difference, so the look target is level with the
		// tooltip and it turns only about y.
		transform.LookAt(m_pPlayerCam.transform.position - delta);
		
		Vector3 rot = transform.eulerAngles;
		// Subtracting 180 turns the object round, so its back rather than its forward axis points
		// at the camera.
		rot.y -= 180.0f;
		transform.eulerAngles = rot;
	}
}
