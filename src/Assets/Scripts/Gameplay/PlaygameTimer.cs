/*
 * Holds the total play time as a static value that callers reset, add to or set; nothing here
 * advances it.
 */
using UnityEngine;

public class PlaygameTimer : MonoBehaviour {

  // PROPERTIES
  
  public static float playtime { get; private set; }

  //
  // PUBLIC
  //

  public static void ResetTimer() {
    playtime = 0;
  }
  
  public static void AddTime(float time) {
    playtime += time;
  }
  
  public static void SetTime(float time) {
    playtime = time;
  }

}
