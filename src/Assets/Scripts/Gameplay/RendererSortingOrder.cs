/*
 * Applies a sorting layer and order to this object's renderer on Awake; enum names must match
 * project layer names.
 */
using UnityEngine;

public class RendererSortingOrder : MonoBehaviour {

  public enum layer {
    Default, Back, Middle, Front
  }

  // CONFIG DATA

  public layer sortingLayer;
  public int	 sortingOrder;
  
  //
  // PUBLIC
  //
  
	void Awake () {
    var r = GetComponent<Renderer>();
    if (r) {
      r.sortingLayerName = sortingLayer.ToString();
      r.sortingOrder = sortingOrder;
    }
	}

}
