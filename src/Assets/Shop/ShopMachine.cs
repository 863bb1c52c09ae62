using UnityEngine;

//
// ShopMachine: máquina de la tienda (tag "ShopMachine", capa "InteractItems"). El personaje entra en la tienda con la
// acción; el mapa marca su posición cuando está en la zona principal (mapZoneID 0).
//
public class ShopMachine : MonoBehaviour
{
	[HideInInspector]public int mapZoneID;
}
