/*
 * Configures the referenced Gem as a small gem worth 20 when it starts.
 */
using UnityEngine;

public class Gem_Pacman : MonoBehaviour {

	public Gem gem;
	public int value;
	
	//=====================
	void Start()
	{
		gem.SetupGemItem(Gem.eGemSize.SMALL, 20);	
	}
}
