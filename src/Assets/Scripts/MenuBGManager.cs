/*
 * Computes the world-space rectangle covered by a 12.8 by 7.2 menu background image centred on
 * this object, and gives access to one instance through a static accessor that finds it lazily.
 */
using UnityEngine;

public class MenuBGManager : MonoBehaviour
{
    // Constantes
    public const float BG_IMAGE_WIDTH  = 12.8f;
    public const float BG_IMAGE_HEIGHT = 7.2f;

    // Propiedades públicas
    public float leftBound { get; private set; }
    public float rightBound { get; private set; }
    public float topBound { get; private set; }
    public float bottomBound { get; private set; }

    // Variables privadas
    static private MenuBGManager _instance = null;

    // Propiedades
    static public MenuBGManager instance
    {
        get
        {
            // If no instance has registered in Awake yet, the scene is searched. If that search
            // also finds nothing, an error is logged and null is returned.
            if(_instance == null)
            {
                _instance = FindObjectOfType<MenuBGManager>();
                if(_instance == null)
                {
                    Debug.LogError("> MenuBGManager : NO SE ENCUENTRA EL OBJETO MenuBGManager.");
                }
            }
            return _instance;
        }
    }

    // ----------------------------------------
    // Awake
    // ----------------------------------------
    void Awake()
    {
        // Only the first instance to wake registers itself. A later one leaves the earlier
        // reference in place but still computes its own bounds.
        if(_instance == null)
        {
            _instance = this;
        }

        // Example: with the object at (0, 0) the bounds are left -6.4, right 6.4, top 3.6 and
        // bottom -3.6. They are computed once here and are not recomputed if the object moves
        // later.
        leftBound = transform.position.x - (BG_IMAGE_WIDTH / 2);
        rightBound = transform.position.x + (BG_IMAGE_WIDTH / 2);
        topBound = transform.position.y + (BG_IMAGE_HEIGHT / 2);
        bottomBound = transform.position.y - (BG_IMAGE_HEIGHT / 2);
    }
}
