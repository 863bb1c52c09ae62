/*
 * Runs one XML-defined conversation in the HUD dialog window that all dialogs share. Start loads
 * the XML into a list of speaker entries, with each sentence id resolved through Langs.
 * launchConversation claims the window and opens it after startDelay; it runs on start, from a 2D
 * trigger, or when called from outside. For each paragraph, enableConversation picks the text
 * through nextParagraph, sets the avatar and voice, and starts the typeText coroutine, which
 * writes the text word by word in pages of three wrapped lines. Update reads the accept or fire
 * buttons, or runs a timer in automatic mode, to hurry the typing or move to the next paragraph;
 * when nextParagraph runs out, the conversation stops and can be removed for good through
 * PersistentState.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class Dialog : MonoBehaviour
{
    /// <summary>
    /// Per-dialog settings read when automatic is set: the timings and sound switches take the
    /// place of the DialogsManager typeDelay and of the flow driven by key presses.
    /// </summary>
    [System.Serializable]
    public class DialogAutomaticBehaviour
    {
        public bool automatic = false;              // El diálogo es automático
        public float typeDelay = 0.01f;             // Tiempo de un carácter a otro en el diálogo
        public bool fastTyping = false;             // Poder ir "acelerando" el diálogo
        public bool noTypingSound = false;          // No reproducir sonido de diálogo
        public bool noVoiceSound = false;           // No reproducir sonido voz
        public float timeWaitParagraph = 0.5f;      // Tiempo de espera entre cada párrafo
        public float timeWaitFinal = 0.5f;          // Tiempo de espera del último párrafo
    }

    public float startDelay = 0.5f;            // When the dialogue starts (in seconds)
    public TextAsset XMLConversation;          // Xml conversation with the characters and their paragraphs
    public bool loadOnStart = true;            // Load the xml when starts
    public bool playOnStart;                   // Play the dialogue when starts
    public bool activeByTrigger = true;        // The dialogue starts when a character enters the trigger area
    public bool enablePersitentState = true;   // This dialog can stay inactive or die after the end
    public bool autodestruct = false;          // The dialog can be destroy after the end.
    public DialogAutomaticBehaviour automaticBehaviour = new DialogAutomaticBehaviour();

    /// <summary>
    /// One entry for each type element in the XML, in document order, so a speaker with several
    /// type blocks appears several times; paragraphIndex walks this list, and every load clears it.
    /// </summary>
    private List<DialogsManager.Character> charactersConversation = new List<DialogsManager.Character>();
    private int paragraphIndex = 0;             // Paragraph index, current speaker
    private string conversationText = "";       // Text we write in screen char to char

    /// <summary>
    /// True from launchConversation until stopConversation; while it is false Update does nothing,
    /// and while it is true a second launch is ignored.
    /// </summary>
    private bool oneActiveDialog = false;
    private const float CURSOR_SPEED = 10.0f;
    private const float CURSOR_AMPLITUDE = 0.01f;

    /// <summary>
    /// Set once the current paragraph is fully typed; from then on Update takes a key press, or the
    /// end of currentTimer in automatic mode, as a request for the next paragraph rather than a
    /// request to finish typing.
    /// </summary>
    private bool validate = false;
    [HideInInspector] public Global.eItemState currentState;
    private DialogsManager.Character currentCharacter = null;

    private PersistentState myPersistentState;
    private DialogWindow dialogWindows;
    /// <summary>
    /// While true, typeText adds characters with no delay and no typing sound; Update sets it on a
    /// key press (or every frame with fastTyping), and it is cleared on each new paragraph and each
    /// page turn.
    /// </summary>
    private bool completeParagraph = false;
    /// <summary>
    /// Seconds left before an automatic dialog moves on; reset to timeWaitFinal every time
    /// activeCursorAndValidate runs.
    /// </summary>
    private float currentTimer;

    void Awake()
    {
        // Start reads this through SetupPersistentState, so enablePersitentState needs a
        // PersistentState component on the same object.
        paragraphIndex = 0;
        myPersistentState = GetComponent<PersistentState>();
        completeParagraph = false;
    }

    void Start()
    {
        // The window is shared by every dialog through HUDManager; launchConversation does nothing
        // while it is null.
        dialogWindows = HUDManager.instance.dialogWindow;

        // A dialog saved as DESTROYED by destroyOrDisableConversation is removed here.
        if (enablePersitentState)
        {
            SetupPersistentState();
        }

        // Loading must come before playing, because the first paragraph is read from
        // charactersConversation once the window opens.
        if (loadOnStart)
            loadXMLConversation();

        if (playOnStart)
            launchConversation();
    }

    void SetupPersistentState()
    {
        myPersistentState.UpdatePersistentState();

        if (myPersistentState.stateValue == Global.eItemState.DESTROYED)
            Destroy(gameObject);
    }

    // Type text every typeDelay seconds, each caracter in conversationText
    IEnumerator typeText()
    {
        // Writes conversationText into the window one word at a time, measuring each word before
        // adding it. A word that would pass the wrap width starts a new line, and the third wrap
        // break ends the page. The page then shows the cursor and waits for a key (or
        // timeWaitParagraph in automatic mode), then clears the text and carries on from the same
        // word. iReader indexes conversationText, while iWriter indexes the window text, which
        // also holds the inserted breaks.
        if (dialogWindows.textMesh)
        {
            bool writing = true;
            int posInitLine = 0;
            int lineIndex = 0;
            int iWriter = 0;
            int iReader = 0;
            // Length of each wrapped line, break included; a page turn drops the first entry.
            List<int> lenthLineToRemove = new List<int>();
            while (iReader < conversationText.Length)
            {
                // Typing moves on only while player 1 is in game or in a cutscene, or at any time
                // in automatic mode; in any other state the coroutine waits one type delay and
                // checks again.
                if (PlayersManager.instance.player1.currentStatus.mainState == Player.ePlayerState.INGAME ||
                    PlayersManager.instance.player1.currentStatus.mainState == Player.ePlayerState.IN_CUTSCENE ||
                    automaticBehaviour.automatic)
                {
                    if (writing)
                    {
                        // Length of the word that starts at iReader, trailing delimiter included,
                        // so the whole word is measured and written as one.
                        int nextWordLenght = getNextWordLenght(iReader);

                        // txtWriting is the text already on the current line, from posInitLine up
                        // to iWriter.
                        string txtWriting = dialogWindows.textMesh.text.Substring(posInitLine, iWriter - posInitLine);
                        Bounds txtBounds = dialogWindows.textMesh.GetEstimatedMeshBoundsForString(txtWriting);
                        Bounds nextWordBounds = dialogWindows.textMesh.GetEstimatedMeshBoundsForString(conversationText.Substring(iReader, nextWordLenght));
                        // The estimated mesh widths are scaled by 100 for the comparison with
                        // wordWrapWidth; reaching or passing it means the word does not fit on
                        // this line.
                        if (Mathf.Round(txtBounds.size.x * 100 + nextWordBounds.size.x * 100) >= dialogWindows.textMesh.wordWrapWidth)
                        {
                            // The inserted break counts as one character of the window text, which
                            // is why iWriter is incremented before the line length is stored and
                            // the new line start is set.
                            dialogWindows.textMesh.text += "\n";
                            lenthLineToRemove.Add((++iWriter) - posInitLine);
                            posInitLine = iWriter;
                            // After the first or second break the loop starts over and measures
                            // the same word on the empty new line; the third break pauses the page
                            // without writing the word, which then opens the next page.
                            if ((++lineIndex) >= 3)
                            {
                                activeCursor(true);
                                writing = false;
                            }
                            else
                                continue;
                        }
                        if (writing)
                        {
                            for (int k = 0; k < nextWordLenght; ++k)
                            {
                                dialogWindows.textMesh.text += conversationText[iReader + k];

                                // Once completeParagraph is set, the rest of the characters go in
                                // with no sound and no yield, so the rest of the page appears at
                                // once.
                                if (!completeParagraph)
                                {
                                    if (currentCharacter != null && !automaticBehaviour.noTypingSound)
                                        SoundManager.instance.PlaySound(currentCharacter.typingSound, currentCharacter.typingVolume);
                                    // Manual dialogs use the shared DialogsManager delay;
                                    // automatic ones use their own typeDelay.
                                    yield return new WaitForSeconds(!automaticBehaviour.automatic ? GameState.instance.dialogsManager.typeDelay : automaticBehaviour.typeDelay);
                                }
                            }
                            iReader += nextWordLenght;
                            iWriter += nextWordLenght;
                        }
                    }
                    else
                    {
                        // The page is full: the reader stays on the word that did not fit until
                        // the page is turned.
                        if (automaticBehaviour.automatic || dialogKeyPressed())
                        {
                            if (automaticBehaviour.automatic)
                                yield return new WaitForSeconds(automaticBehaviour.timeWaitParagraph);

                            activeCursor(false);
                            writing = true;
                            // Clearing the window restarts line measurement from zero, and
                            // resetting completeParagraph makes the new page type at normal speed.
                            dialogWindows.textMesh.text = "";
                            lenthLineToRemove.RemoveAt(0);
                            iWriter = 0;
                            lineIndex = 0;
                            posInitLine = iWriter;
                            completeParagraph = false;
                        }
                        else
                            yield return new WaitForSeconds(0.01f);
                    }
                }
                else
                    yield return new WaitForSeconds(!automaticBehaviour.automatic ? GameState.instance.dialogsManager.typeDelay : automaticBehaviour.typeDelay);
            }
            // All the text is written: validate is set and the cursor shown, which hands control
            // to Update for the next paragraph.
            activeCursorAndValidate(true);
        }
    }

    /// <summary>
    /// Counts characters from startPos up to and including the first space, comma or line break. A
    /// period ends the word only as part of an ellipsis, or when it is one of the last two
    /// characters; any other period stays inside the word. For "Hi... ok" from 0 it returns 5
    /// ("Hi..."), for "end. Go" it returns 5 ("end. "), and with no delimiter left it returns the
    /// rest of the text.
    /// </summary>
    int getNextWordLenght(int startPos)
    {
        int pos = startPos;
        for (; pos < conversationText.Length; ++pos)
        {
            if (conversationText[pos] == ' ' || conversationText[pos] == ',' || conversationText[pos] == '\n')
            {
                ++pos;
                break;
            }
            else if (conversationText[pos] == '.')
            {
                if (pos + 2 < conversationText.Length)
                {
                    if (conversationText[pos + 1] == '.' && conversationText[pos + 2] == '.')
                    {
                        pos = pos + 3;
                        break;
                    }
                    continue;
                }
                ++pos;
                break;
            }
        }
        return (pos - startPos);
    }

    /// <summary>
    /// True on the frame ACCEPT or FIRE1 goes down; Update uses it, and so does a full page waiting
    /// in typeText.
    /// </summary>
    bool dialogKeyPressed()
    {
        if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT) ||
            GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.FIRE1))
            return true;

        return false;
    }

    void Update()
    {
        // Nothing happens before launchConversation or after stopConversation.
        if (oneActiveDialog)
        {
            // Automatic mode: once validate is set, the timer counts down from timeWaitFinal and
            // then the next paragraph starts; before that, fastTyping forces instant typing every
            // frame.
            if (automaticBehaviour.automatic)
            {
                if (validate)
                {
                    currentTimer -= Time.deltaTime;
                    if (currentTimer <= 0.0f)
                    {
                        // Stops the running typeText and clears validate; enableConversation then
                        // either types the next paragraph or ends the conversation.
                        disableConversation();
                        activeCursorAndValidate(false);
                        enableConversation();
                    }
                }
                else if(automaticBehaviour.fastTyping)
                {
                    completeParagraph = true;
                }
            }
            else
            {
                // Manual mode: a key press moves on only after the paragraph is fully typed;
                // during typing it only sets completeParagraph.
                if (dialogKeyPressed())
                {
                    if (validate)
                    {
                        disableConversation();
                        activeCursorAndValidate(false);
                        enableConversation();
                    }
                    else
                    {
                        completeParagraph = true;
                    }
                }
            }

            // Cursor animation move in the air.
            if (dialogWindows.cursor && (dialogWindows.cursor.activeInHierarchy) && !automaticBehaviour.automatic)
            {
                // Bobs the cursor around the position the window saved: with speed 10 and
                // amplitude 0.01, the offset swings between -0.01 and +0.01 units about every 0.63
                // seconds.
                dialogWindows.cursor.transform.position = new Vector3(dialogWindows.sprCursorPos.x,
                                                                dialogWindows.sprCursorPos.y + Mathf.Sin(Time.time * CURSOR_SPEED) * CURSOR_AMPLITUDE,
                                                                dialogWindows.sprCursorPos.z);
            }
        }
    }

    public void launchConversation()
    {
        // Ignored while this dialog is already running or the window is missing; the window's
        // oneConversation flag keeps any other dialog from starting until stopConversation clears
        // it.
        if (!oneActiveDialog && dialogWindows != null)
        {
            if (!dialogWindows.oneConversation)
            {
                dialogWindows.oneConversation = true;
                oneActiveDialog = true;

                // Voice playback restarts for every character in DialogsManager, and speakers with
                // more than one clip get a new random order for this conversation.
                foreach (DialogsManager.Character character in GameState.instance.dialogsManager.characters)
                {
                    character.voiceIndex = 0;
                    if (character.voices != null && character.voices.Length > 1)
                    {
                        Utils.Shuffle(character.voiceSequence);
                    }
                }

                currentState = Global.eItemState.OPEN;
                gameObject.SetActive(true);

                GameState.instance.levelManager.sceneControl.NotifyDialogStart(this);

                // The window opens after startDelay seconds; currentState stays OPEN until
                // showDialogWindow sets OPENING.
                Invoke("showDialogWindow", startDelay);
            }
            else
            {
                Debug.LogError("> Dialog : Ya hay una conversacion en la ventana de dialogo, no se puede lanzar!");
            }
        }
    }

    public void stopConversation()
    {
        // Stops typing and goes back to the first entry; each entry keeps its sequenceIndex, so
        // SEQUENTIAL entries carry on from where they were at the next launch.
        disableConversation();
        paragraphIndex = 0;

        if (dialogWindows != null)
        {
            dialogWindows.gameObject.SetActive(false);
            dialogWindows.oneConversation = false;
        }

        // Back to CLOSED so that the trigger can launch this dialog again.
        currentState = Global.eItemState.CLOSED;
        oneActiveDialog = false;

        SoundManager.instance.StopDialogSound();

        GameState.instance.levelManager.BroadcastDialogFinishedMessage();

        // We block shooting for a moment, so there aren't misunderstandings.
        GameInputManager.instance.DisableShooting(0.4f);
    }

    void showDialogWindow()
    {
        // Runs through Invoke from launchConversation and types the first paragraph through
        // enableConversation.
        if (dialogWindows != null)
        {
            dialogWindows.gameObject.SetActive(true);
            currentState = Global.eItemState.OPENING;

            enableConversation();
        }
    }

    void enableConversation()
    {
        // Called for the first paragraph and after each confirmed one; when nextParagraph returns
        // false, the conversation is over.
        completeParagraph = false;
        if (nextParagraph())
        {
            SoundManager.instance.StopDialogSound();
            // Each paragraph plays the next clip in the speaker's voiceSequence and wraps back to
            // the start: with three clips shuffled to {2,0,1}, successive paragraphs play clips 2,
            // 0, 1, 2 and so on. The previous clip is stopped first.
            if (currentCharacter != null && currentCharacter.voices.Length!=0 && !automaticBehaviour.noVoiceSound)
            {
                SoundManager.instance.PlayDialogSound(currentCharacter.voices[currentCharacter.voiceSequence[currentCharacter.voiceIndex]],
                                                        currentCharacter.typingVolume);
                currentCharacter.voiceIndex++;
                if (currentCharacter.voiceIndex >= currentCharacter.voices.Length)
                    currentCharacter.voiceIndex = 0;
            }
            
            if (dialogWindows.textMesh)
            {
                // validate is cleared before typing starts, so a key press during typing only
                // hurries the text.
                activeCursorAndValidate(false);
                StartCoroutine("typeText");
            }
        }
        else
        {
            destroyOrDisableConversation();
        }
    }

    void disableConversation()
    {
        if (dialogWindows.textMesh)
        {
            StopCoroutine("typeText");	//in order to stop and start it up again it needs a couroutine
        }
    }

    public void reLoadXMLConversation(TextAsset XMLconversation)
    {
        // Swaps in another conversation and goes back to its first entry; a conversation already
        // running is not stopped.
        XMLConversation = XMLconversation;
        paragraphIndex = 0;
        completeParagraph = false;
        loadXMLConversation();
    }

    void loadXMLConversation()
    {
        // Clearing first means a failed load leaves only the entries read before the error.
        charactersConversation.Clear();

        TextAsset textXML = XMLConversation;
        if (textXML == null)
        {
            Debug.LogError("> Dialog : El dialogo tiene el XMLConversation vacio o no es un .xml!");
            return;
        }

        XmlDocument dialogsXML = new XmlDocument();
        try
        {
            dialogsXML.LoadXml(textXML.text);
        }
        catch (System.Exception e)
        {
            Debug.LogError("> Dialog : Problema al cargar el xml " + textXML.text + "! \n" + e.ToString());
            return;
        }
        // Leemos todos los character a los que está associados el Dialog
        XmlNodeList characterNodes = dialogsXML.SelectSingleNode("conversation").SelectNodes("child::node()");
        // Expected layout: a conversation root whose child elements are named after speakers. Each
        // speaker holds one or more RANDOM, SEQUENTIAL, NORMAL or SELECTED elements, in any letter
        // case, which contain string elements with sentence ids. child::node() also returns text
        // and comment nodes.
        if (characterNodes.Count == 0)
        {
            Debug.LogError("> Dialog : Problema al cargar el xml " + textXML.text + "! \n");
            Debug.LogError("> Dialog : Formato de xml incorrecto, no encuentran characters!");
            return;
        }
        else
        {
            // A speaker with no child nodes aborts the load and keeps the entries already added.
            foreach (XmlNode characterNode in characterNodes)
            {
                XmlNodeList paragraphNodes = characterNode.SelectNodes("child::node()");
                if (paragraphNodes.Count == 0)
                {
                    Debug.LogError("> Dialog : Problema al cargar el xml " + textXML.text + "! \n");
                    Debug.LogError("> Dialog : Formato de xml incorrecto, no se entiende el node! o no existe o esta mal escrito");
                    return;
                }
                else
                {
                    foreach (XmlNode paragraphNode in paragraphNodes)
                    {
                        // Nodes with any other name are logged and skipped, and the remaining
                        // nodes are still read.
                        if (paragraphNode.Name.ToUpper() != "RANDOM" &&
                            paragraphNode.Name.ToUpper() != "SEQUENTIAL" &&
                            paragraphNode.Name.ToUpper() != "NORMAL" &&
                            paragraphNode.Name.ToUpper() != "SELECTED")
                        {
                            Debug.LogError("> Dialog : Problema al cargar el xml " + textXML.text + "! \n");
                            Debug.LogError("> Dialog : Formato de xml incorrecto, el tipo nodo es incorrecto!");
                            Debug.LogError("> Dialog : Nodos soportados: RANDOM, SEQUENTIAL, NORMAL, SELECTED");
                        }
                        else
                        {
                            // Each accepted type element becomes its own entry, named after the
                            // enclosing speaker; sequenceIndex -1 means no paragraph shown yet.
                            DialogsManager.Character character = new DialogsManager.Character();
                            character.name = characterNode.Name;
                            character.paragraph = new List<string>();
                            character.sequenceIndex = -1;
                            try
                            {
                                // If the upper-cased name cannot be parsed into the enum, NORMAL
                                // is used.
                                character.type = (DialogsManager.eType)System.Enum.Parse(typeof(DialogsManager.eType), paragraphNode.Name.ToUpper());
                            }
                            catch
                            {
                                character.type = DialogsManager.eType.NORMAL;
                                Debug.LogError("> Dialog : Problema al cargar el xml " + textXML.text + "! \n");
                                Debug.LogError("> Dialog : Formato de xml incorrecto, no se puede convertir el tipo en un enum!");
                            }

                            XmlNodeList stringNodes = paragraphNode.SelectNodes("child::string");
                            // An element with no string children is still added, with an empty
                            // paragraph list.
                            if (stringNodes.Count == 0)
                            {
                                Debug.LogError("> Dialog : Problema al cargar el xml " + textXML.text + "! \n");
                                Debug.LogError("> Dialog : Formato de xml incorrecto, no se encuentan los textos!");
                            }

                            foreach (XmlNode stringNode in stringNodes)
                            {
                                int id;
                                // A non-numeric id leaves id at 0, which Langs.loadBook maps to
                                // the empty sentence. Sentences are looked up now, so a later
                                // language change does not reach this list until it is reloaded.
                                int.TryParse(stringNode.InnerText, out id);
                                character.paragraph.Add(Langs.getSentence(id));
                            }
                            charactersConversation.Add(character);
                        }
                    }
                }
            }
        }

    }

    void selectedCharacterIndex(string characterName, uint index)
    {
        // Chooses which paragraph a SELECTED entry shows. The first entry named characterName gets
        // sequenceIndex = index if index is below its paragraph count; otherwise its value stays
        // and an error is logged. An empty list only logs and then falls through to the not-found
        // message.
        if (charactersConversation.Count == 0)
        {
            Debug.LogError("> Dialog (" + characterName + "): No se han cargado characters de una conversacion! No hay characters.");
        }

        for (int i = 0; i < charactersConversation.Count; ++i)
        {
            if (charactersConversation[i].name == characterName)
            {
                if (index < charactersConversation[i].paragraph.Count)
                {
                    charactersConversation[i].sequenceIndex = (int)index;
                }
                else
                {
                    Debug.LogError("> Dialog (" + characterName + "): El indice indicado " + index + " no es correcto!");
                }
                return;
            }
        }

        Debug.LogError("> Dialog (selectedCharacterIndex): No se ha encontrado el character " + characterName + "!");
    }

    bool nextParagraph()
    {
        // Returns false when there is nothing left to show, which makes enableConversation end the
        // conversation; otherwise it sets conversationText and the speaker and returns true. The
        // window text is cleared first.
        if (charactersConversation.Count > 0)
        {
            if (dialogWindows.textMesh)
            {
                dialogWindows.textMesh.text = "";
            }

            // Si el índice es mayor que el número de characters hay que acabar la conversacion.
            if (paragraphIndex >= charactersConversation.Count)
            {
                return false;
            }

            DialogsManager.Character character = charactersConversation[paragraphIndex];

            // RANDOM, SELECTED and SEQUENTIAL entries show one paragraph and then move to the next
            // entry; NORMAL entries show all their paragraphs, one per call, before moving on.
            switch (character.type)
            {
                case DialogsManager.eType.RANDOM:
                    if (paragraphIndex + 1 > charactersConversation.Count)
                        return false;
                    // Random.Range with int arguments excludes the upper bound, so any index from
                    // 0 to Count-1 can be picked.
                    conversationText = character.paragraph[UnityEngine.Random.Range(0, character.paragraph.Count)];
                    findCharacterAndConfigure(charactersConversation[paragraphIndex]);
                    incrementParagraphIndex();
                break;
                case DialogsManager.eType.SELECTED:
                    if (paragraphIndex + 1 > charactersConversation.Count)
                        return false;

                    // An entry with nothing selected shows its first paragraph, and an index past
                    // the end shows the last one.
                    if (character.sequenceIndex == -1) character.sequenceIndex = 0;
                    if (character.sequenceIndex >= character.paragraph.Count) character.sequenceIndex = (character.paragraph.Count - 1);

                    conversationText = character.paragraph[character.sequenceIndex];
                    findCharacterAndConfigure(charactersConversation[paragraphIndex]);
                    incrementParagraphIndex();
                break;
                case DialogsManager.eType.SEQUENTIAL:
                    if (paragraphIndex + 1 > charactersConversation.Count)
                        return false;

                    // Each launch moves forward one paragraph and then keeps repeating the last:
                    // with three paragraphs, successive launches show 0, 1, 2, 2.
                    character.sequenceIndex++;
                    if (character.sequenceIndex >= character.paragraph.Count) character.sequenceIndex = (character.paragraph.Count - 1);

                    conversationText = character.paragraph[character.sequenceIndex];
                    findCharacterAndConfigure(charactersConversation[paragraphIndex]);
                    incrementParagraphIndex();
                    break;
                case DialogsManager.eType.NORMAL:
                default:
                    // With two paragraphs, the entry shows 0, then 1; the third call resets it to
                    // -1, moves to the next entry and recurses to show that one. If this was the
                    // last entry, false ends the conversation.
                    character.sequenceIndex++;
                    if (character.sequenceIndex >= character.paragraph.Count)
                    {
                        character.sequenceIndex = -1;
                        if (incrementParagraphIndex())
                        {
                            nextParagraph();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        conversationText = character.paragraph[character.sequenceIndex];
                        findCharacterAndConfigure(charactersConversation[paragraphIndex]);
                    }
                break;
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    bool incrementParagraphIndex()
    {
        // Returns whether paragraphIndex still points at an entry after the step.
        paragraphIndex++;

        if (paragraphIndex >= charactersConversation.Count)
            return false;
        return true;
    }

    void findCharacterAndConfigure(DialogsManager.Character character)
    {
        // Looks up the speaker by name in DialogsManager.characters for the avatar, color and
        // sounds; one name is swapped for an alternate when characterSkin is 1. With no match,
        // currentCharacter stays null, so no typing sound or voice plays, and the window shows
        // sprite 0 on gray.
        DialogsManager.Character[] characters = GameState.instance.dialogsManager.characters;
        currentCharacter = null;
        if (characters!=null)
        {
            string characterName = character.name;
            if (characterName == "Willy")
            {
                if (GameState.instance.gameOptions.characterSkin == 1)
                    characterName = "BatWilly";
            }

            for (int i = 0; i < characters.Length; ++i)
            {
                if (characters[i].name == characterName)
                {
                    if (dialogWindows && dialogWindows.avatar != null)
                        dialogWindows.setAvatarAndColor(dialogWindows.avatar.GetSpriteIdByName(characters[i].avatarName),
                                                    characters[i].color);
                    currentCharacter = characters[i];
                    return;  
                }
            }     
        }
        if (dialogWindows)
            dialogWindows.setAvatarAndColor(0, Color.gray);                
    }

    void activeCursorAndValidate(bool active)
    {
        // Every call restarts the automatic countdown, so the full timeWaitFinal passes after the
        // last page is typed.
        validate = active;
        currentTimer = automaticBehaviour.timeWaitFinal;
        activeCursor(active);
    }

    void activeCursor(bool active)
    {
        // Automatic dialogs never show the cursor, whatever is asked.
        if (dialogWindows)
        {
            if (automaticBehaviour.automatic)
            {
                dialogWindows.activeCursor(false);
            }
            else
            {
                dialogWindows.activeCursor(active);
            }
        }
    }

    void destroyOrDisableConversation()
    {
        // Reached when nextParagraph returns false. With autodestruct, the DESTROYED state is
        // saved first when persistence is on, so SetupPersistentState removes this dialog at its
        // next Start.
        stopConversation();

        if (autodestruct)
        {
            if (enablePersitentState)
                myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);

            Destroy(gameObject);
        }
    }

    // This function begins the conversation when the player(Square area)
    void OnTriggerEnter2D(Collider2D other)
    {
        // Condición de inactividad de los diálogos
        if ((int)currentState != (int)Global.eItemState.CLOSED)
            return;

        // If the conversations are ready to active and the character of the
        // player touches the area that contains this Dialog we launch it
        if ((activeByTrigger) && (other.gameObject.tag.StartsWith("Character")))
        {
            // launchConversation still refuses to start if another dialog holds the window.
            launchConversation();
        }
    }

    void OnDrawGizmos()
    {
        // Editor marker: draws the Dialog.png icon at this object's position, scaled with
        // distance.
        Gizmos.DrawIcon(transform.position, "Dialog.png", true);
    }
}
