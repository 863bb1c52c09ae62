// Stand-in for Steamworks.NET's Callback<T>: keeps the handler; SteamClientStandIn raises it.
namespace Steamworks {
	public sealed class Callback<T> {
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) {
			this.func = func;
		}

		public static Callback<T> Create(DispatchDelegate func) {
			Callback<T> cb = new Callback<T>(func);
			SteamClientStandIn.Register(cb);
			return cb;
		}

		internal void Dispatch(T param) {
			if (func != null)
				func(param);
		}
	}
}
