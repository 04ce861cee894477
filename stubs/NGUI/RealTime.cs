// Stand-in for NGUI's RealTime: time that runs on when the game's time scale is 0.
using UnityEngine;

public class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }

	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
