/*
 * Caps the frame rate by sleeping the main thread in LateUpdate for the rest of each 1/frameRate
 * interval; 30 gives about 33 ms frames. The interval is computed once in Start.
 */
using UnityEngine;
using System.Threading;

public class FPSCap : PersistentSingleton<FPSCap>
{
	public int frameRate = 30;
	private float oldTime;
	private float theDeltaTime;
	private float curTime;
	private float timeTaken;
	void Start()
	{
		theDeltaTime = 1f / frameRate;
		oldTime = Time.realtimeSinceStartup;
	}

	void LateUpdate()
	{
		curTime = Time.realtimeSinceStartup;
		timeTaken = curTime - oldTime;
		if (timeTaken < theDeltaTime)
		{
			Thread.Sleep((int)(1000f * (theDeltaTime - timeTaken)));
		}
		oldTime = Time.realtimeSinceStartup;
	}
}
