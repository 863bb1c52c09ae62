/*
 * Shows one achievement row in a menu: the translated name, its icon, a completion mark and a
 * progress bar. ShowAchievementInfo fills every part from one AchievementData. Completed entries
 * always get a full bar and the star mark. For others the bar width is count / max.
 */
using UnityEngine;

public class AchievementProgress : MenuUIItem
{
    public tk2dSprite checkSpr;
    public tk2dSprite iconSpr;
    public tk2dSprite progressSpr;
    public tk2dTextMesh txtName;

    public bool isCompleted { get; private set; }

    public void ShowAchievementInfo(AchievementsManager.AchievementData ach)
    {
        iconSpr.SetSprite(ach.iconName);
        string s = Langs._tr(ach.name);
        // Progressive achievements get the raw counts appended to the translated name, e.g. "Name
        // (3 / 10)".
        if (ach.progressive)
            s += " (" + ach.count + " / " + ach.max + ")";
        txtName.text = s;

        if (ach.completed)
        {
            SetCompleted(true);
            SetProgress(1);
        }
        else
        {
            SetCompleted(false);

            // Float division, so count 3 of max 10 gives a bar scaled to 0.3.
            float percent = (float)ach.count / (float)ach.max;
            SetProgress(percent);
        }
    }

    /// <summary>
    /// Only the x scale of the bar changes. y and z stay at 1, so 0 hides the width and 1 is full
    /// length.
    /// </summary>
    void SetProgress(float value)
    {
        Vector3 scale = Vector3.one;
        scale.x = value;
        progressSpr.scale = scale;
    }

    void SetCompleted(bool state)
    {
        isCompleted = state;

        if (state)
            checkSpr.SetSprite("Star");
        else
            checkSpr.SetSprite("Dot");
    }
}
