// Stand-in for Steamworks.NET's EPersonaState: only the value the stand-in answers.
namespace Steamworks {
	public enum EPersonaState {
		k_EPersonaStateOffline
	}
}
