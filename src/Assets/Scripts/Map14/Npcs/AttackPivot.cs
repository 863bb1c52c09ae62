/*
 * Holds serialized tuning for four attack groups: shots, laser beam, bombs and genki. The editor
 * gizmo marks the pivot's radius. The class itself only stores these values and draws that gizmo.
 */
using UnityEngine;

public class AttackPivot : MonoBehaviour
{
    // Attack modifiers
    [System.Serializable]
    public class fusionBotShot
    {
        /// <summary>
        /// leftSequence and rightSequence are authored lists, one per side.
        /// </summary>
        public float[] leftSequence;
        public float[] rightSequence;
        public float shootRate;
        public float shootVelocity;
        public float weaponSpeed;
        public float startAttackTime;
        public float attackTime;
        public float endAttackTime;
        /// <summary>
        /// The hidden runtime arrays each have two slots, matching the two eDirectionCannon values.
        /// </summary>
        [HideInInspector]
        public bool[] shooting = new bool[2];
        [HideInInspector]
        public float[] nextShotTimer = new float[2];
        [HideInInspector]
        public int[] indexShotSequence = new int[2];
    }

    [System.Serializable]
    public class fusionBotLaserBeam
    {
        /// <summary>
        /// Each group repeats the same start, attack and end times.
        /// </summary>
        public float startAttackTime;
        public float attackTime;
        public float endAttackTime;
        /// <summary>
        /// Laser defaults are speed 50 with angles 190, 270 and -10.
        /// </summary>
        public float speed = 50.0f;
        public float initAngle = 190.0f;
        public float midAngle = 270.0f;
        public float finiAngle = -10.0f;
    }

    [System.Serializable]
    public class fusionBotBomb
    {
        public float startAttackTime;
        public float attackTime;
        public float endAttackTime;
        /// <summary>
        /// Bomb defaults are 4 bombs starting at angle 10 and speed 3, with increments of 3 for
        /// both, and bombTime 0.2.
        /// </summary>
        public float initAngle = 10.0f;
        public float incAngle = 3.0f;
        public float initSpeed = 3.0f;
        public float incSpeed = 3.0f;
        public float bombTime = 0.2f;
        public int numBombs = 4;
    }

    [System.Serializable]
    public class fusionBotGenki
    {
        public float startAttackTime;
        public float attackTime;
        public float endAttackTime;
        public float speed = 5.0f;
    }

    public enum eDirectionCannon
    {
        LEFT,
        RIGHT
    }

    public fusionBotShot shotModifiers;
    public fusionBotLaserBeam laserBeamModifiers;
    public fusionBotBomb bombModifiers;
    public fusionBotGenki genkiModifiers;

    private void OnDrawGizmos()
    {
        //Radio canon embestida fusión
        Color lastColor = Gizmos.color;
        Gizmos.color = Color.red;
        // A red wire sphere of radius 1.5 is drawn around the pivot.
        Gizmos.DrawWireSphere(transform.position, 1.5f);
        Gizmos.color = lastColor;
    }
}
