using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Times the stages of island generation and loading: StartWatch, then StopWatch gives the milliseconds since.
/// </summary>
public class C_StopWatch : MonoBehaviour
{
	public static C_StopWatch m_Instance { get; private set; }

	private readonly Stopwatch m_Watch = new Stopwatch();

	void Awake()
	{
		m_Instance = this;
	}

	public void StartWatch()
	{
		m_Watch.Reset();
		m_Watch.Start();
	}

	public long StopWatch()
	{
		m_Watch.Stop();
		return m_Watch.ElapsedMilliseconds;
	}
}
