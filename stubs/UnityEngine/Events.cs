// Stand-in for UnityEngine.Events (engine not available here), and the UnityEngine.UI namespace that
// GameState.cs imports (no UI type is used; a placeholder keeps the namespace in existence).
namespace UnityEngine.Events {
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.UI {
	internal static class NamespacePlaceholder { }
}
