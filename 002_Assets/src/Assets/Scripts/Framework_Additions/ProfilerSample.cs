/*
 * Disposable scope for using blocks; its constructor and Dispose do nothing.
 */
using UnityEngine;

public class ProfilerSample : System.IDisposable
{
	public ProfilerSample(string sectionName, GameObject target)
	{
	}

	public void Dispose()
	{
	}
}
