using UnityEngine;

//
// Recycler: cápsula recolectora de objetos de misión (tag "Recycler", con un collider trigger). Los BaseQuestItem que
// entran en su trigger se entregan y le avisan con OnQuestItemEnter. El radar muestra una flecha hacia ella
// mientras no se ve en pantalla.
//
public class Recycler : MonoBehaviour
{
	private Renderer myRenderer;
	private Animation myAnimation;


	public bool isVisible
	{
		// False when Awake found no Renderer in the children.
		get { return myRenderer != null && myRenderer.isVisible; }
	}


	void Awake()
	{
		myRenderer = GetComponentInChildren<Renderer>();
		myAnimation = GetComponent<Animation>();
	}


	private void OnQuestItemEnter()
	{
		// The Animation component is optional. Without it, a delivery plays nothing.
		if(myAnimation != null) myAnimation.Play("Recycler_collect");
	}
}
