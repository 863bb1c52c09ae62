// Stand-in for Steamworks.NET's SteamUser: the running client's account id (a fixed number).
namespace Steamworks {
	public static class SteamUser {
		public static CSteamID GetSteamID() {
			return new CSteamID(1);
		}
	}
}
