/*
 * Shows one of two avatars for a character id and cycles it with wraparound.
 */
using UnityEngine;

public class CharacterSelector : MonoBehaviour
{
	public int charID;
	public tk2dSprite avatarSpr;
	public bool isActive;
	
	public void SetCharacter(int id)
	{
		charID = id;

		switch (charID) {
		// Ids other than 0 and 1 are stored but keep the current sprite.
		case 0:
			avatarSpr.SetSprite("Avatar_Willy");
			break;

		case 1:
			avatarSpr.SetSprite("Avatar_Bat-Willy");
			break;
		}
	}

	public void SwitchCharacter(int sense)
	{
		int s;

		// Wraps between 0 and 1: from 1 a positive sense gives 2, which wraps to 0, and from 0 a
		// negative sense wraps to 1.
		if (sense < 0) {
			s = charID-1;
			if (s < 0)
				s = 1;
		} else {
			s = charID+1;
			if (s > 1)
				s = 0;
		}

		SetCharacter (s);
	}
}
