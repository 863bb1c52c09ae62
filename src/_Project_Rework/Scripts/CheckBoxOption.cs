/*
 * Menu checkbox that keeps its selected flag and shows the ON or OFF sprite to match.
 */
using UnityEngine;

public class CheckBoxOption : MenuUIItem
{
    //STATES
    public bool isSelected { get; private set; }

    public tk2dSprite checkSpr;

    public void SetSelected(bool state)
    {
        isSelected = state;

        if (state)
            checkSpr.SetSprite("CheckBox_ON");
        else
            checkSpr.SetSprite("CheckBox_OFF");
    }
}
