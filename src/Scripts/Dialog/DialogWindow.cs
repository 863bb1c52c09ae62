using UnityEngine;

public class DialogWindow : MonoBehaviour
{
    // Reference Components
    public tk2dTextMesh  textMesh;              // Text mesh for dialogs
    public GameObject    cursor;                // Key cursor pressed for next conversation.
    public tk2dSprite    avatar;                // Show the character avatar
    public tk2dSlicedSprite    background;     // Change color background in automatic dialogue
    public tk2dTextMesh  txtPressKey;           // Indicate the key to press

    [HideInInspector]
    public bool oneConversation = false;        // Mark if there are one conversation in the window. Used to check only one times in the screen.
    [HideInInspector]
    public Vector3 sprCursorPos;                // The cursor position

    void Awake()
    {
        // The rest position is cached before the window is hidden, and the cursor bob in Dialog
        // moves around it.
        sprCursorPos = cursor.transform.position;

        // Desactiva la caja de diálogos
        gameObject.SetActive(false);
    }

    void Start()
    {
        oneConversation = false;
    }

    public void activeCursor(bool active)
    {
        if (txtPressKey & active)
        {
            txtPressKey.text = Langs._tr("Press: ");
        }

        if (cursor)
            cursor.transform.parent.gameObject.SetActive(active);
    }

    public void setAvatarAndColor(int spriteId, Color color)
    {
        if (avatar)
            avatar.spriteId = spriteId;

        if (background)
            background.color = color;
    }
}
