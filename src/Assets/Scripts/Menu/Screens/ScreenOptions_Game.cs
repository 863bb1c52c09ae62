/*
 * Game options screen for music and effects volume, the damage-number toggle and vibration.
 * Clicking a volume row raises it by 0.1 and wraps it to 0 once it has reached 1. Left and right
 * presses change the focused row by one step and play a sample sound. Every change goes to
 * SoundManager or GameState first. ShowCurrentValues then reads the values back to redraw the bars
 * and YES/NO labels, so the display shows whatever was actually stored.
 */
using UnityEngine;
using Rewired;

public class ScreenOptions_Game : MenuScreen
{
  public tk2dClippedSprite bgmVolSprite;
  public tk2dClippedSprite fxVolSprite;

  public tk2dTextMesh txtShowDamageValue;
  public tk2dTextMesh txtVibrationValue;

  public AudioClip sampleTestFX;

  //-------------------------------------
  protected override void Start()
  {
    base.Start();

    // set item callbacks
    options[0].menuItemClickedDelegate = TabGame_Clicked;
    options[1].menuItemClickedDelegate = TabControls_Clicked;
    options[2].menuItemClickedDelegate = TabVideo_Clicked;
    options[3].menuItemClickedDelegate = TabLanguage_Clicked;

    options[4].menuItemClickedDelegate = VolumeBGMClicked;
    options[5].menuItemClickedDelegate = VolumeFXClicked;
    options[6].menuItemClickedDelegate = ShowDamageClicked;
    options[7].menuItemClickedDelegate = VibrationClicked;

    options[8].menuItemClickedDelegate = BackClicked;
  }

  //--------------------------------------------
  // return true if we did something
  protected override bool ManageInput()
  {
    if(isControlClicking)
      return false;

    // Left, right and cancel are checked only when the base menu did not use the input. The result
    // stays what base.ManageInput returned.
    bool result = base.ManageInput();
    if(!result)
    {
      if(GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MENU_LEFT))
      {
        // The left branch picks the row from lastSelectedOptionIndex, and the right branch picks
        // it from the focused item's index.
        switch(lastSelectedOptionIndex)
        {
          case 4: // BGM VOLUME
            ModifyBGMVolume(-1);
            PlaySampleTestFX();
            break;

          case 5: // FX VOLUME
            ModifyFXVolume(-1);
            PlaySampleTestFX();
            break;

          case 6: // SHOW DAMAGE
            // For the yes/no options, left and right both just flip the value.
            SwitchShowDamage();
            PlaySampleTestFX();
            break;

          case 7: // VIBRATION
            SwitchVibration();
            PlaySampleTestFX();
            break;
        } // end switch
      }
      else if(GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MENU_RIGHT))
      {
        switch(myFocusManager.currentMenuItem.menuUIItemInfo.index)
        {
          case 4: // BGM VOLUME
            ModifyBGMVolume(1);
            PlaySampleTestFX();
            break;

          case 5: // FX VOLUME
            ModifyFXVolume(1);
            PlaySampleTestFX();
            break;

          case 6: // SHOW DAMAGE
            SwitchShowDamage();
            PlaySampleTestFX();
            break;

          case 7: // VIBRATION
            SwitchVibration();
            PlaySampleTestFX();
            break;
        } // end switch
      }
      else if(myFocusManager.cancelButtonDown)
      {
        BackClicked();
      }
    }

    return result;
  }

  //-----------------------------
  // 0 Sense change
  // -1 Less
  // 1 More
  private void ModifyBGMVolume(int sense)
  {
    // Starts from the stored volume and adds or subtracts 0.1. Whatever range SetBGMVolume
    // enforces is what ShowCurrentValues then displays.
    float volume = SoundManager.instance.bgmMasterVolume;

    if(sense < 0)
      volume -= 0.1f;
    else if(sense > 0)
      volume += 0.1f;
    else
      volume = 0f;

    SoundManager.instance.SetBGMVolume(volume);

    ShowCurrentValues();
  }

  //-----------------------------
  // 0 Sense change
  // -1 Less
  // 1 More
  private void ModifyFXVolume(int sense)
  {
    // Same stepping as ModifyBGMVolume, applied to the effects volume.
    float volume = SoundManager.instance.fxMasterVolume;

    if(sense < 0)
      volume -= 0.1f;
    else if(sense > 0)
      volume += 0.1f;
    else
      volume = 0f;

    SoundManager.instance.SetFXVolume(volume);

    ShowCurrentValues();
  }

  //-----------------------------
  private void SwitchShowDamage()
  {
    // invert the value
    GameState.instance.gameOptions.showDamage = !GameState.instance.gameOptions.showDamage;

    ShowCurrentValues();
  }

  //-----------------------------
  private void SwitchVibration()
  {
    // invert the value
    GameState.instance.gameOptions.vibration = !GameState.instance.gameOptions.vibration;

    ShowCurrentValues();
  }

  //-----------------------------
  private void ShowCurrentValues()
  {
    // The x clip equals the volume, so a volume of 0.5 shows half the bar and 1 shows it full.
    bgmVolSprite.clipTopRight = new Vector2(SoundManager.instance.bgmMasterVolume, 1f);
    fxVolSprite.clipTopRight = new Vector2(SoundManager.instance.fxMasterVolume, 1f);
    txtShowDamageValue.text = GameState.instance.gameOptions.showDamage ? Langs._tr("YES") : Langs._tr("NO");
    txtVibrationValue.text = GameState.instance.gameOptions.vibration ? Langs._tr("YES") : Langs._tr("NO");
  }

  //-----------------------------
  private void PlaySampleTestFX()
  {
    Vector3 pos = SoundManager.instance.transform.position;
    // Plays at the SoundManager's x/y with z forced to 0.
    pos.z = 0f;
    SoundManager.instance.PlaySoundAtPosition(sampleTestFX, pos, -1, 1f, 1f);
  }

  //-------------------------------------
  protected override void OnScreenEnter()
  {
    base.OnScreenEnter();

    // Focus is set to the first tab, and the values are shown from the current state as soon as
    // the screen opens.
    myFocusManager.SetFocusedItem(options[0], false);
    ShowCurrentValues();
  }

  //------------------------------------
  private void VolumeBGMClicked()
  {
    // Clicking steps up until the stored volume reaches 1, and the next click sets it to 0.
    // Repeated clicks cycle through the range.
    if(SoundManager.instance.bgmMasterVolume < 1f)
    {
      ModifyBGMVolume(1);
    }
    else
    {
      ModifyBGMVolume(0);
    }
  }

  //------------------------------------
  private void VolumeFXClicked()
  {
    if(SoundManager.instance.fxMasterVolume < 1f)
    {
      ModifyFXVolume(1);
    }
    else
    {
      ModifyFXVolume(0);
    }
  }

  //------------------------------------
  private void ShowDamageClicked()
  {
    SwitchShowDamage();
  }

  //------------------------------------
  private void VibrationClicked()
  {
    SwitchVibration();
  }

  //------------------------------------
  private void BackClicked()
  {
    // Leaving also runs the menu manager's save before returning home.
    myMenuManager.SaveAndGoToHome();
  }

} // end class
