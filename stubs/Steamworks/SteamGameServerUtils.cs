// Stand-in for Steamworks.NET's SteamGameServerUtils: the overlay counts as enabled.
namespace Steamworks {
	public static class SteamGameServerUtils {
		public static bool IsOverlayEnabled() {
			return true;
		}
	}
}
