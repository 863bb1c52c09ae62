/*
 * Holds the game's text for one language at a time. It keeps a book of numbered sentences, which
 * Dialog reads by id through getSentence, and a dictionary that translates interface strings
 * through _tr. Both are loaded from text assets under Resources named in the languagesAvailable
 * table. setCurrentLanguage chooses the language and nextLanguage and previousLanguage step
 * through it, but nothing changes until loadCurrentLanguage reloads both files. Initialize must
 * run before that, since the loaders clear the two dictionaries it creates.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Langs : MonoBehaviour
{
    [System.Serializable]
    public class Language
    {
        public SystemLanguage system;
        public string name;
        public string dictionaryPath;
        public string bookPath;
        public Language(SystemLanguage system, string name, string dictionaryPath, string bookPath)
        {
            this.system = system;
            this.name = name;
            this.dictionaryPath = dictionaryPath;
            this.bookPath = bookPath;
        }

    }
    /// <summary>
    /// Order matters: indexes into this array are the language indexes used throughout this class,
    /// and nextLanguage and previousLanguage cycle in this order.
    /// </summary>
    Language[] languagesAvailable = {
        new Language(SystemLanguage.English,"English","EnglishDictionary","Books/EnglishBook"),
        new Language(SystemLanguage.Spanish,"Español","SpanishDictionary","Books/SpanishBook"),
        new Language(SystemLanguage.French,"French","FrenchDictionary","Books/FrenchBook"),
        new Language(SystemLanguage.German,"Deutsch","GermanDictionary","Books/GermanBook")
        // <- More languages here
      };

    Dictionary<string, string> translation;

    int defaultLanguage;
    /// <summary>
    /// Starts at index 1, the Spanish entry; indexLoadLanguage -1 means nothing is loaded yet, so
    /// the first loadCurrentLanguage always loads.
    /// </summary>
    int indexCurrentLanguage = 1;
    int indexLoadLanguage = -1;

    Dictionary<int, string> book;


    // We make it a singletone because it must be unique.
    private static Langs _instance;
    /// <summary>
    /// Created on first access as a new GameObject kept across scene loads; _tr reads _instance
    /// directly, so it never creates it.
    /// </summary>
    public static Langs instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(Langs).ToString());
                _instance = go.AddComponent<Langs>();

                // We make the GameObject permanent
                DontDestroyOnLoad(_instance.gameObject);

            }
            return _instance;
        }
    }

    public void setCurrentLanguage(SystemLanguage language)
    {
        // An unsupported language falls back to defaultLanguage, which is never assigned in this
        // class and so stays 0, the English entry.
        if (languagesAvailable != null)
        {
            indexCurrentLanguage = defaultLanguage;
            for (int i = 0; i < languagesAvailable.Length; ++i)
            {
                if (languagesAvailable[i].system == language)
                {
                    indexCurrentLanguage = i;
                    return;
                }
            }
        }
    }

    public SystemLanguage getCurrentLanguage()
    {
        return languagesAvailable[indexCurrentLanguage].system;
    }

    public string getCurrentLanguageName()
    {
        return languagesAvailable[indexCurrentLanguage].name;
    }
    public void loadCurrentLanguage()
    {
        // Skips the reload when the current language is already loaded.
        if (indexLoadLanguage != indexCurrentLanguage)
        {
            loadDictionary(languagesAvailable[indexCurrentLanguage].dictionaryPath);
            loadBook(languagesAvailable[indexCurrentLanguage].bookPath);
            indexLoadLanguage = indexCurrentLanguage;
        }
    }

    public void nextLanguage()
    {
        // Wraps around: with four languages, next from index 3 gives 0, and previous from 0 gives
        // 3.
        ++indexCurrentLanguage;
        if (indexCurrentLanguage >= languagesAvailable.Length)
            indexCurrentLanguage = 0;
    }

    public void previousLanguage()
    {
        --indexCurrentLanguage;
        if (indexCurrentLanguage < 0)
            indexCurrentLanguage = languagesAvailable.Length - 1;

    }

    public void Initialize()
    {
        translation = new Dictionary<string, string>();
        book = new Dictionary<int, string>();
    }

    public static string getSentence(int key)
    {
        // The id must be in the loaded book; for a missing id the dictionary indexer throws
        // KeyNotFoundException.
        return instance.book[key];
    }
    /**
	 * Load book file to dictionary.
	 *
	 * @param	file	The name of file, without extension.
	 * @return	Returns false if the file is not found.
	 */
    public bool loadBook(string file)
    {
        // Any extension is removed because Resources.Load takes paths without one:
        // "Books/EnglishBook.txt" becomes "Books/EnglishBook".
        int extensionPos = file.LastIndexOf(".");
        if (extensionPos >= 0)
            file = file.Substring(0, extensionPos);

        TextAsset bookDoc = Resources.Load(file) as TextAsset;
        if (bookDoc == null)
        {
            Debug.LogError("loadBook:" + file + " file not found.");
            return false;
        }
        Debug.Log("loadBook:" + file + " loaded.");

        //reset book
        instance.book.Clear();

        //first line is the blank line.
        book.Add(0, "");

        //line count for errors
        int numline = 0;

        try
        {
            using (StringReader stringReader = new StringReader(bookDoc.text))
            {
                //split the content by lines
                string line;
                // Each line is id;type;text. Ids are expected to match line numbers, but a
                // mismatch only logs a warning. Only the message type turns a literal \n into a
                // line break. Entry 0, the empty sentence, is what unparsable ids from the XML
                // resolve to.
                while ((line = stringReader.ReadLine()) != null)
                {
                    numline++;

                    //split the line by ;
                    string[] items = Regex.Split(line, ";");

                    int i;
                    int.TryParse(items[0], out i);

                    if (numline != i)
                        Debug.LogWarning("Possible error: id(" + i + ")!=numline(" + numline + ")");

                    if (items[1].TrimEnd() == "message")
                    {
                        //replace with contents only if item is a message
                        book.Add(i, items[2].Replace("\\n", "\n"));
                    }
                    else
                    {
                        //just add the line without parsing contents
                        book.Add(i, items[2]);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // A duplicate id or a line with fewer than three fields throws and stops the reading;
            // the lines before it stay loaded, and the method still returns true.
            Debug.LogError("Error in line " + numline + ".The file could not be read or split!." + "Exception: " + e.Message);
        }
        return true;
    }

    /**
     * Load the dictionaty file to dictionary.
     *
     * @param	file	The name of file, without extension.
     * @return	Returns false if the file is not found.
     */
    public static bool loadDictionary(string file)
    {
        int extensionPos = file.LastIndexOf(".");
        if (extensionPos >= 0)
            file = file.Substring(0, extensionPos);

        TextAsset langFile = Resources.Load(file) as TextAsset;
        if (langFile == null)
        {
            Debug.LogError("loadDictionary:" + file + " file not found.");
            return false;
        }
        Debug.Log("loadDictionary:" + file + " loaded.");

        instance.translation.Clear();

        try
        {
            using (StringReader stringReader = new StringReader(langFile.text))
            {
                //split the content by lines
                string line;
                string key;
                string val;
                while ((line = stringReader.ReadLine()) != null)
                {
                    string[] items = Regex.Split(line, ";");
                    // Each line that is not a comment is key;value, and \n sequences in both
                    // become line breaks. A duplicate key or a line with no semicolon stops the
                    // reading, as in loadBook.
                    if (items[0].StartsWith("#") == false)
                    { // Skip comment lines

                        key = items[0].Replace("\\n", "\n");
                        val = items[1].Replace("\\n", "\n");
                        instance.translation.Add(key, val);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("The file could not be read or split!" + e.Message);
        }
        return true;
    }

    // It sends us back a translated text.
    public static string _tr(string msg)
    {
        // Returns an empty string, not the original text, when no instance exists or the key is
        // missing.
        if (_instance != null && _instance.translation.ContainsKey(msg))
            return _instance.translation[msg];
        else
            return "";
    }
}
