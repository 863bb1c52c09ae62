/*
 * Shows the shop screen or the stats screen through a small state machine. EnterShop and
 * EnterStats move the camera over the screen, show it and start an entry timer. Update then moves
 * to a staying state, watches the matching manager until the screen is hidden or an exit is
 * requested, runs an exit timer and finally hides the screen. Reaching NONE through SetState
 * deactivates this GameObject, so Update stops running until the next Enter call activates it
 * again.
 */
using UnityEngine;

// Cámara de la tienda y de la pantalla de estadísticas/mapa: entra en la pantalla, la muestra,
// y al pedir salir la oculta (el jugador vuelve al juego por su cuenta, Player.Update).
public class ShopCameraControl : MonoBehaviour {

	public enum eShopCameraState {
		NONE,
		ENTERING_SHOP,
		STAYING_SHOP,
		EXITING_SHOP,
		ENTERING_STATS,
		STAYING_STATS,
		EXITING_STATS
	}

	/// <summary>
	/// Length in seconds of every entry and exit transition; at 60 frames per second, 0.25 s is
	/// about 15 frames.
	/// </summary>
	private const float TRANSITION_TIME = 0.25f;

	private eShopCameraState currentState = eShopCameraState.NONE;
	private float stateTimer;

	private static ShopCameraControl _instance;

	public static ShopCameraControl instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("ShopCamera");
				go.transform.position = new Vector3(0f, 0f, -10f);
				_instance = go.AddComponent<ShopCameraControl>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	/// <summary>
	/// The timers use Time.deltaTime, so they follow the game's time scale; with a time scale of 0,
	/// an entry or exit transition never ends.
	/// </summary>
	void Update() {
		switch (currentState) {
			case eShopCameraState.ENTERING_SHOP:
				stateTimer -= Time.deltaTime;
				if (stateTimer <= 0f) {
					SetState(eShopCameraState.STAYING_SHOP);
				}
				break;

			case eShopCameraState.STAYING_SHOP:
				// The shop can close itself (not visible) or ask to close (exitRequested); either
				// one starts the same timed exit.
				if (!ShopManager.instance.isVisible || ShopManager.instance.exitRequested) {
					SetState(eShopCameraState.EXITING_SHOP);
				}
				break;

			case eShopCameraState.EXITING_SHOP:
				stateTimer -= Time.deltaTime;
				if (stateTimer <= 0f) {
					// By now the shop may already have hidden itself, so Hide is called only if it
					// is still visible.
					if (ShopManager.instance.isVisible) {
						ShopManager.instance.Hide();
					}
					SetState(eShopCameraState.NONE);
				}
				break;

			case eShopCameraState.ENTERING_STATS:
				stateTimer -= Time.deltaTime;
				if (stateTimer <= 0f) {
					SetState(eShopCameraState.STAYING_STATS);
				}
				break;

			case eShopCameraState.STAYING_STATS: {
				StatsScreenManager stats = GameState.instance.statsManager;
				// A missing stats manager also counts as an exit, so the camera cannot stay in
				// STAYING_STATS with no screen to watch.
				if (stats == null || !stats.stayingStats || stats.exitRequested) {
					SetState(eShopCameraState.EXITING_STATS);
				}
				break;
			}

			case eShopCameraState.EXITING_STATS:
				stateTimer -= Time.deltaTime;
				if (stateTimer <= 0f) {
					StatsScreenManager stats = GameState.instance.statsManager;
					if (stats != null) {
						stats.Hide();
					}
					SetState(eShopCameraState.NONE);
				}
				break;
		}
	}

	public void SetEnabled(bool state) {
		gameObject.SetActive(state);
	}

	public eShopCameraState getCurrentState() {
		return currentState;
	}

	public void EnterShop() {
		// Any state other than NONE means a screen is open or changing, so a second EnterShop, or
		// an EnterShop during the stats screen, does nothing.
		if (currentState != eShopCameraState.NONE) {
			return;
		}

		SetEnabled(true);
		GoToPosition(ShopManager.instance.transform.position);
		ShopManager.instance.Show();
		SetState(eShopCameraState.ENTERING_SHOP);
	}

	public void EnterStats() {
		StatsScreenManager stats = GameState.instance.statsManager;
		// Without a stats manager there is nothing to show, so the call does nothing and the
		// camera stays inactive.
		if (currentState != eShopCameraState.NONE || stats == null) {
			return;
		}

		SetEnabled(true);
		// Centres on the stats screen object when one is set, otherwise on the manager's own
		// transform.
		GoToPosition(stats.statsScreen != null ? stats.statsScreen.transform.position : stats.transform.position);
		stats.Show();
		SetState(eShopCameraState.ENTERING_STATS);
	}

	public void SetupForNewMap() {
		// Forces NONE directly and deactivates the camera, but hides neither the shop nor the
		// stats screen.
		SetState(eShopCameraState.NONE);
	}

	//
	// PRIVATE
	//--------------------------------------------------------

	private void SetState(eShopCameraState state) {
		currentState = state;

		// The staying states leave stateTimer as it is, because they wait on the managers rather
		// than on time.
		switch (state) {
			case eShopCameraState.ENTERING_SHOP:
			case eShopCameraState.EXITING_SHOP:
			case eShopCameraState.ENTERING_STATS:
			case eShopCameraState.EXITING_STATS:
				stateTimer = TRANSITION_TIME;
				break;

			case eShopCameraState.NONE:
				SetEnabled(false);
				break;
		}
	}

	// Centra la cámara en la pantalla (conserva su z)
	private void GoToPosition(Vector3 position) {
		Vector3 pos = transform.position;
		pos.x = position.x;
		pos.y = position.y;
		transform.position = pos;
	}
}
