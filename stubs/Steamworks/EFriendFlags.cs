// Stand-in for Steamworks.NET's EFriendFlags: the one flag the game passes.
namespace Steamworks {
	public enum EFriendFlags {
		k_EFriendFlagImmediate
	}
}
