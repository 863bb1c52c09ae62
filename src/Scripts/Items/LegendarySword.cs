/*
 * Delays collection of a legendary weapon pickup until its pick animation finishes.
 * StartItemCollected replaces the base behaviour with a sound, the animation and the OPENING
 * state. Update polls that state each frame. Once the animation stops, SetItemCollected shows a
 * label, spawns the broom object under the scene container and then runs the base collection.
 */
using UnityEngine;

public class LegendarySword : BaseItem
{
    public Animation myPickAnim;
    public AudioClip pickSound;
    public GameObject theBroomItem_Obj;

    Global.eItemState currentState;

    protected override void Update()
    {
        base.Update();

        if (currentState == Global.eItemState.OPENING)
        {
            if (!myPickAnim.isPlaying)
            {
                SetItemCollected();
            }
        }
    }

    protected override void StartItemCollected()
    {
        SoundManager.instance.PlaySoundAtPosition(pickSound, transform.position, -1, 0.7f, 1f);
        myPickAnim.Play();
        currentState = Global.eItemState.OPENING;
    }

    void SetItemCollected()
    {
        Vector3 pos = transform.position;
        pos.y += 1;
        FXManager.SpawnTextUP(Langs._tr("LEGENDARY WEAPON!"), pos, Color.white, 2);

        Instantiate(theBroomItem_Obj, transform.position, theBroomItem_Obj.transform.rotation, SceneContainer.instance.transform);
        // The base collection runs last, only after the label and the broom object have been
        // spawned.
        base.StartItemCollected();
    }
}
