using UnityEngine;

/// <summary>
/// The intro shown once the new world's last island is made (on "P_IntroMovie"): its slides play one after another,
/// Esc skips them. m_PlayState is 0 before, 1 while playing and 2 once finished.
/// </summary>
public class C_IntroMovie : MonoBehaviour
{
	public Texture2D[] m_pSlides = new Texture2D[0];
	public Renderer m_pScreen;
	public float m_SlideTime = 6.0f;

	public int m_PlayState;
	public int m_CurrentSlide;
	private float m_SlideTimer;

	void Start()
	{
		if (m_pScreen == null)
		{
			m_pScreen = GetComponent<Renderer>();
		}
	}

	public void StartMovie()
	{
		m_PlayState = 1;
		m_CurrentSlide = 0;
		m_SlideTimer = 0.0f;
		ShowSlide();
		if (audio != null)
		{
			audio.Play();
		}
	}

	void Update()
	{
		if (m_PlayState != 1)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			StopMovie();
			return;
		}

		m_SlideTimer += Time.deltaTime;
		if (m_SlideTimer >= m_SlideTime)
		{
			m_SlideTimer = 0.0f;
			m_CurrentSlide++;
			if (m_CurrentSlide >= m_pSlides.Length)
			{
				StopMovie();
				return;
			}
			ShowSlide();
		}
	}

	void ShowSlide()
	{
		if (m_pScreen == null || m_CurrentSlide >= m_pSlides.Length)
		{
			return;
		}
		m_pScreen.enabled = true;
		m_pScreen.material.mainTexture = m_pSlides[m_CurrentSlide];
	}

	public void StopMovie()
	{
		m_PlayState = 2;
		if (audio != null)
		{
			audio.Stop();
		}
		if (m_pScreen != null)
		{
			m_pScreen.enabled = false;
		}
	}
}
