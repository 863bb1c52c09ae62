/*
 * Base for walk-in exits and teleports. It holds the inspector data for this end of a transit and
 * for the destination it leads to, and Awake finds the EnterPoint child and an optional
 * PersistentState.
 */
using UnityEngine;

public class MapTransit : MonoBehaviour
{
	[System.Serializable]
	public struct MapTransitData
	{
		public int transitID;
		public string mapName;
		public Global.eDirection lookDirection;
		public bool isVerticalTransit;

		[HideInInspector]public int mapZoneID;
		[HideInInspector]public Vector2 charOffset;
		[HideInInspector]public Vector2 cameraOffset;
	}

	public Global.eItemState currentState;
    public MapTransitData localInfo;
    public MapTransitData destinationInfo;
    public SoundManager.MusicData musicData;//El audiosource se crea cuando el jugador entra en el transit point

    [HideInInspector]public Transform enterPoint;   //Se utiliza para establecer la posición del jugador cuando entra

	protected PersistentState myPersistentState;



	/// <summary>
	/// Returns the first transit in the scene whose localInfo.transitID matches, or null if none
	/// does. With duplicate IDs, the result depends on the order FindObjectsOfType returns.
	/// </summary>
	public static MapTransit GetMapTransitObject(int transitID)
	{
		MapTransit[] transits = FindObjectsOfType<MapTransit>();

		for(int i = 0; i < transits.Length; i ++)
		{
			if(transits[i].localInfo.transitID == transitID)
			{
				return transits[i];
			}
		}

		return null;
	}

	
	protected virtual void Awake()
    {
        enterPoint = transform.Find("EnterPoint");
        myPersistentState = GetComponent<PersistentState>();
    }
}
