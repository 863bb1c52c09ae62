using UnityEngine;
using System.Collections.Generic;

public class DialogsManager : MonoBehaviour {

    public enum eType : int// Types supported in dialogues
    {
        RANDOM,		//the character will say one of the speeches at random
        SEQUENTIAL,	//one after another
        SELECTED,	//only the one I ordered
        NORMAL		//all of them in order
    }

    [System.Serializable]
    public class Character
    {
        public string name;                         // char Name
        public Color color;                         // Text color
        public string avatarName;                   // Name avatar
        public AudioClip typingSound;               // Character's type sound
        public float typingVolume = 1.0f;

        public AudioClip[] voices;                  // Character's voice clips
        public float voiceVolume = 1.0f;

        // Paragraphs to show
        [HideInInspector]
        public List<string> paragraph;            // Character's paragraphs
        [HideInInspector]
        public int sequenceIndex;                 // The current paragraph
        [HideInInspector]
        public int[] voiceSequence;               // Shuffle xml sounds array for each level character conversation
        [HideInInspector]
        public int voiceIndex;                    // Index play in array voices
        [HideInInspector]
        public DialogsManager.eType type;         // Talk type
    }

    public Character[] characters;      // Array of characters that can speak
    public float typeDelay = 0.03f;     // Tiempo de un carácter a otro en el diálogo

    Dictionary<string, Dialog> dialoguesDictionary;

    void Awake()
    {
        // Child Dialog object names must be unique, because Dictionary.Add throws on a duplicate.
        // Dialogs made later by createDialog are not registered.
        GameState.instance.dialogsManager = this;
        dialoguesDictionary = new Dictionary<string, Dialog>();

        Dialog[] childDialogues = GetComponentsInChildren<Dialog>();

        foreach(Dialog dialogue in childDialogues)
        {
            dialoguesDictionary.Add(dialogue.name, dialogue);
        }

        foreach (Character c in characters)
        {
            c.voiceIndex = 0;
            if(c.voices != null && c.voices.Length > 0)
            {
                // Starts in identity order, and launchConversation reshuffles it. Characters
                // without voices get no voiceSequence.
                c.voiceSequence = new int[c.voices.Length];
                for (int i = 0; i < c.voices.Length; ++i)
                {
                    c.voiceSequence[i] = i;
                }
            }
        }
    }

    /// <summary>
    /// Creates the dialog.(usado en macroguardia)
    /// </summary>
    /// <param name="file">File.</param>
    public void createDialog(string file)
    {
        // The new Dialog's Start runs after this method, so the settings made here take effect. It
        // plays at once, needs no PersistentState and destroys itself when done.
        GameObject dialogGO = new GameObject("Dialog"+file);
        dialogGO.transform.SetParent(this.gameObject.transform);
        Dialog dialogute = dialogGO.AddComponent<Dialog>();

        dialogute.playOnStart = true;
        dialogute.enablePersitentState = false;
        dialogute.autodestruct = true;
        dialogute.startDelay = 0;

        dialogute.XMLConversation = Resources.Load(file, typeof(TextAsset)) as TextAsset;
        if (dialogute.XMLConversation == null)
        {
            Debug.LogError("> DialogsManager createDialog : El dialogo '" + file + "' no se encuentra o no se tiene acceso(Resources)!");
            return;
        }
    }

    public void startDialog(string name)
    {
      if(dialoguesDictionary.ContainsKey(name))
      {
        dialoguesDictionary[name].launchConversation();
      }
      else
      {
        Debug.Log("Intentando lanzar un dialogo con nombre(" + name + ") y no esta en el diccionario.");
      }
    }

    public void stopDialog(string name)
    {
      if(dialoguesDictionary.ContainsKey(name))
      {
        dialoguesDictionary[name].stopConversation();
      }
      else
      {
        Debug.Log("Intentando parar un dialogo con nombre(" + name + ") y no esta en el diccionario.");
      }
    }

}
