// Stand-in for Steamworks.NET's CSteamID: a Steam account id (the number is the stand-in's own).
namespace Steamworks {
	public struct CSteamID {
		/// <summary>
		/// Public in Steamworks.NET, as is its constructor; internal here.
		/// </summary>
		internal ulong m_SteamID;

		internal CSteamID(ulong id) {
			m_SteamID = id;
		}

		public override string ToString() {
			return m_SteamID.ToString();
		}
	}
}
