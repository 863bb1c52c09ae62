// Stand-in for Steamworks.NET's SteamFriends: a fixed persona name, no friends.
namespace Steamworks {
	public static class SteamFriends {
		public static string GetPersonaName() {
			return "Player";
		}

		public static int GetFriendCount(EFriendFlags iFriendFlags) {
			return 0;
		}

		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) {
			return new CSteamID(0);
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend) {
			return "";
		}

		/// <summary>
		/// Every id reads as offline here, while Steam reports each friend's actual state.
		/// </summary>
		public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend) {
			return EPersonaState.k_EPersonaStateOffline;
		}
	}
}
