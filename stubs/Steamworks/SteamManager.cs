// Stand-in for the SteamManager helper script that Steamworks.NET projects carry (no Steam client here):
// the client counts as running, so Initialized is always true.
using UnityEngine;

public class SteamManager : MonoBehaviour {
	public static bool Initialized {
		get { return true; }
	}
}
