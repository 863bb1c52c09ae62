// Stand-in for Steamworks.NET's GameOverlayActivated_t: the overlay callback's data.
namespace Steamworks {
	public struct GameOverlayActivated_t {
		public byte m_bActive;
	}
}
