/*
 * Tints the object's tk2d sprite, or failing that its clipped sprite, with the tilemap's tile
 * colour at its position once at start. OnDrawGizmos repeats this through the object tagged
 * Tilemap and the editor colour lookup, so the tint also shows while editing.
 */
using UnityEngine;

public class StaticObjectLightning : MonoBehaviour
{
	void Start()
    {
        Color c = GameState.instance.tilemapManager.GetTileColorAtPosition(transform.position);
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite)
			sprite.color = c;
		else
		{
			tk2dClippedSprite clippedSprite = GetComponent<tk2dClippedSprite>();

			if (clippedSprite)
				clippedSprite.color = c;
		}
    }

	void OnDrawGizmos()
	{
		if (enabled)
		{
			GameObject tilemapObj = GameObject.FindGameObjectWithTag("Tilemap");

			if (tilemapObj != null)
			{
				Color c = tilemapObj.GetComponent<TileMapManager>().Editor_GetTileColorAtPosition(transform.position);
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				if (sprite)
					sprite.color = c;
				else
				{
					tk2dClippedSprite clippedSprite = GetComponent<tk2dClippedSprite>();

					if (clippedSprite)
						clippedSprite.color = c;
				}
			}
        }
	}
}
