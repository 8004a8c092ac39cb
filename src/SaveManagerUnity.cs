/*
 * Exposes settings and records as static properties stored in PlayerPrefs. Flags are stored as 1
 * or 0: spawn rate limiting defaults on and slow pace off. Both lowest-value records default to
 * 9999999, so any real first value is lower.
 */
using UnityEngine;

class SaveManagerUnity
{
	public static bool SpawnRateLimiting
	{
		get { return PlayerPrefs.GetInt("spawn_rate_limiting", 1) == 1; }
		set { PlayerPrefs.SetInt("spawn_rate_limiting", value ? 1 : 0); }
	}

	public static bool SlowPace
	{
		get { return PlayerPrefs.GetInt("slow_pace", 0) == 1; }
		set { PlayerPrefs.SetInt("slow_pace", value ? 1 : 0); }
	}

	public static int LowestScore
	{
		get { return PlayerPrefs.GetInt("lowest_score", 9999999); }
		set { PlayerPrefs.SetInt("lowest_score", value); }
	}

	public static int LowestBasesLost
	{
		get { return PlayerPrefs.GetInt("lowest_bases_lost", 9999999); }
		set { PlayerPrefs.SetInt("lowest_bases_lost", value); }
	}
}
