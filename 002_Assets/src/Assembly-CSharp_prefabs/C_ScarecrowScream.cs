using UnityEngine;
using System.Collections;				// For COROUTINES
using System.Collections.Generic;		// For LISTS

/// <summary>
/// On every hit not suppressed by damage settings, plays a scream and broadcasts a sound to nearby
/// AI. m_BarkVolume is the audible level; m_AIVolume is what other AI hear.
/// </summary>
public class C_ScarecrowScream : MonoBehaviour
{
	private C_BotAICore _bot;
	public List<AudioClip> m_ScreamBarks = new List<AudioClip>();
	public float m_BarkVolume = 8.0f;
	
	public float m_AIVolume;

	// Use this for initialization
	void Start ()
	{
		_bot = GetComponent<C_BotAICore>();	
	}
	
	void Update ()
	{
	
	}
	
	public void ReceiveDamage( C_IncomingDamageInformation damageInfo)
	{
		if(God.Settings.NoDamage)
		{
			return;
		}
		
		if(God.Settings.NoPlayerDamage && ReferenceEquals(gameObject,God.Settings.PlayerGameObject))
		{
			return;
		}
		
		_bot.BarkFrom( m_ScreamBarks, m_BarkVolume, false );
		AIAlert();
	}
	
	/// <summary>
	/// AIs the alert any AI that can hear this ai in gameobject will be alerted that they have to find me
	/// </summary>
	private void AIAlert()
	{
		C_AudioBroadcaster.MakeSound(gameObject, gameObject.transform.position, m_AIVolume,0);
	}
	
}
