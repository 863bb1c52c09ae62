// Stand-in for Steamworks.NET's SteamUserStats: achievements and their shown progress kept in memory by
// SteamClientStandIn (cleared on EngineLoop.Resetting); StoreStats has nothing to upload.
namespace Steamworks {
	public static class SteamUserStats {
		public static bool GetAchievement(string pchName, out bool pbAchieved) {
			pbAchieved = false;
			if (string.IsNullOrEmpty(pchName))
				return false;
			// Unknown names still give true, unlike Steam, which returns false for them.
			SteamClientStandIn.achievements.TryGetValue(pchName, out pbAchieved);
			return true;
		}

		public static bool SetAchievement(string pchName) {
			if (string.IsNullOrEmpty(pchName))
				return false;
			SteamClientStandIn.achievements[pchName] = true;
			return true;
		}

		public static bool ClearAchievement(string pchName) {
			if (string.IsNullOrEmpty(pchName))
				return false;
			SteamClientStandIn.achievements[pchName] = false;
			return true;
		}

		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress) {
			if (string.IsNullOrEmpty(pchName))
				return false;
			SteamClientStandIn.progress[pchName] = new uint[] { nCurProgress, nMaxProgress };
			return true;
		}

		public static bool StoreStats() {
			// Uploads nothing, unlike Steam, which sends stats to its servers.
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo) {
			SteamClientStandIn.progress.Clear();
			if (bAchievementsToo)
				SteamClientStandIn.achievements.Clear();
			return true;
		}
	}
}
