// Stand-in for UnityEngine's SystemLanguage enum (engine not available here): the four languages the game offers,
// and Italian, one it has no texts for (a stored or system language that the game must fall back from).
namespace UnityEngine {

	public enum SystemLanguage {
		English,
		French,
		German,
		Italian,
		Spanish
	}
}
