using UnityEngine;

// Interface para comunicar el Texto Superior con el Juego
public class GameInterface : MonoBehaviour {

    // Delegados de eventos para Juego -> JS
    public GameEventDelegate pauseDelegate { get; set; }
    public GameEventDelegate unPauseDelegate { get; set; }

    // Tipos de Delegado
    public delegate void GameEventDelegate();

    // Funciones para Android -> Unity

    // Pausar el Juego
    public void SendPause() {
        // Both delegates are optional. If one is not assigned, the call only logs a warning and
        // the game keeps its current pause state.
        if ( pauseDelegate != null ) {
            pauseDelegate();
        }
        else {
            Debug.LogWarning( ">> WARNING: El Objeto contiene el GameInterface, pero no se ha asignado pauseDelegate" );
        }
    }

    // Despausar el Juego
    public void SendUnPause() {
        // Mirrors SendPause for the unpause delegate.
        if ( unPauseDelegate != null ) {
            unPauseDelegate();
        }
        else {
            Debug.LogWarning( ">> WARNING: El Objeto contiene el GameInterface, pero no se ha asignado unPauseDelegate" );
        }
    }
}
