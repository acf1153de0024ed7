using UnityEngine;

// Level of detail for a bot: m_IsVisible says whether the bot is near enough to the camera to be seen and worth
// full detail (the attack state only reloads and fires then). Without a camera there is nothing to cull against.
public class C_BotLODManager : MonoBehaviour
{
	public bool m_IsVisible = true;
	public float m_VisibleDistance = 150.0f;

	void Update()
	{
		Camera camera = Camera.main;
		if (camera == null)
		{
			m_IsVisible = true;
			return;
		}

		m_IsVisible = (transform.position - camera.transform.position).sqrMagnitude < m_VisibleDistance * m_VisibleDistance;
	}
}
