using UnityEngine;

/// <summary>
/// Unlike Npc.Start, this leaves targetCharacter as assigned in the Inspector.
/// </summary>
public class NPC_Willy : Npc {

    // SON LOS SEGURATAS Y EL PSICÓLOGO

    //--------------------------------------------------------------------
    //  SE EJECUTA AL PRINCIPIO
    //--------------------------------------------------------------------

    protected override void Start()
    {
        if (started)
        {
            return;
        }

        started = true;
        startPosition = transform.position;

        SetCurrentBehaviour(currentBehaviour);
    }



}
