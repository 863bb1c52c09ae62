/*
 * Keeps quest progress and one-shot event flags for the whole game in a lazily created singleton
 * that survives scene loads. Initialize builds one QuestData per eQuestID by dealing templates
 * from allObjs in order, taking objsPerQuest as each quest's count, and sizes the event flags.
 * Notifiers raise objective counts or set flags, and met quests or first-time events are reported
 * to the current level's scene control. Every query and notify method indexes these arrays, so
 * Initialize has to run first.
 */
using UnityEngine;

public class QuestsManager : MonoBehaviour
{
    [System.Serializable]
	public struct QuestObjective
    {
        public string tag;
        public int count;
        public int required;

        /// <summary>
        /// A required value of zero or less makes the objective count as met before any
        /// notification.
        /// </summary>
        public bool completed { get { return count >= required; } }

        public QuestObjective(string _tag, int _count, int _required)
        {
            tag = _tag;
            count = _count;
            required = _required;
        }
    }

    [System.Serializable]
    public struct QuestData
    {
        public string tag;
        public eQuestID questID;
        public bool completed;
        public QuestObjective[] objectives;
    }

    #region MISIONES VÁLIDAS...

    /// <summary>
    /// Objective count per quest, indexed by eQuestID, so it needs one entry per value below
    /// MAX_QUEST_ID. Its sum, 0 + 1 + 3 + 18 × 1 = 22, has to equal the length of allObjs or
    /// Initialize reads past that array's end.
    /// </summary>
    private static int[] objsPerQuest = new int[] {
        0, //_NONE = 0,
        1, //_COLLECT_TRASH = 1,
        3, //_MAP_01_COMPLETE_TUTORIAL = 2,
        1, //_COLLECT_SHIP = 3,
        1, //_MAP_04_FREE_ASTROMONKEY = 4,
        1, //_MAP_06_RESCUE_GRAVONITES = 5,
        1, //_MAP_07_DEFEAT_ASTROMONKEY = 6,
        1, //_MAP_07_DESTROY_GLADYS = 7,
        1, //_MAP_08_DEFEAT_WC_WORM = 8,
        1, //_MAP_09_GET_SCUBAGO = 9,
        1, //_MAP_11_RESCUE_GRAVONITES = 10,
        1, //_MAP_12_DEFEAT_WORM = 11,
        1, //_MAP_12_DEFEAT_ASTROMONKEY = 12,
        1, //_MAP_15_RESCUE_GRAVONITES = 13,
        1, //_MAP_16_DEFEAT_SCOLOPENDRA = 14,
        1, //_MAP_16_GET_LEGENDARY_WEAPON = 15,
        1, //_MAP_20_DEFEAT_FUSIONBOT = 16,
        1, //_MAP_08_FIND_GOLDEN_IDOLS = 17,
        1, //_PLACEHOLDER_1 = 18,
        1, //_PLACEHOLDER_2 = 19,
        1, //_PLACEHOLDER_3 = 20,
    };

    /// <summary>
    /// Dealt in order: COLLECT_TRASH takes the first TRASH_ITEM entry, MAP01_COMPLETE_TUTORIAL the
    /// next three, COLLECT_SHIP the SHIP_PART entry and so on, so a new quest's objectives go in at
    /// the matching position. Entries are structs copied into each quest, so these counts stay at
    /// zero.
    /// </summary>
    private static QuestObjective[] allObjs = new QuestObjective[] {
        new QuestObjective("TRASH_ITEM", 0, 1000),
        new QuestObjective("TRASH_ITEM", 0, 2),
        new QuestObjective("EQUIP_WEAPON", 0, 1),
        new QuestObjective("GAME_SAVED", 0, 1),
        new QuestObjective("SHIP_PART", 0, 6),
        new QuestObjective("ASTROMONKEY_FREE", 0, 1),
        new QuestObjective("GRAVONITES_FREE", 0, 1),
        new QuestObjective("ASTROMONKEY_DEFEATED", 0, 1),
        new QuestObjective("BOMB_COLLECTED", 0, 1),
        new QuestObjective("WORM_DEFEATED", 0, 1),
        new QuestObjective("GET_SCUBAGO", 0, 1),
        new QuestObjective("GRAVONITES_FREE", 0, 1),
        new QuestObjective("WORM_DEFEATED", 0, 1),
        new QuestObjective("ASTROMONKEY_DEFEATED", 0, 1),
        new QuestObjective("GRAVONITES_FREE", 0, 1),
        new QuestObjective("SCOLOPENDRA_DEFEATED", 0, 1),
        new QuestObjective("GET_LEGENDARY_WEAPON", 0, 1),
        new QuestObjective("FUSIONBOT_DEFEATED", 0, 1),
        new QuestObjective("GET_GOLDEN_IDOL", 0, 20),
        new QuestObjective("OBJECTIVE_PLACEHOLDER_1", 0, 1),
        new QuestObjective("OBJECTIVE_PLACEHOLDER_2", 0, 1),
        new QuestObjective("OBJECTIVE_PLACEHOLDER_3", 0, 1),
    };

    #endregion

    public QuestData[] quests;

    /// <summary>
    /// This order fixes the indices used by objsPerQuest, quests and the template dealing;
    /// MAX_QUEST_ID gives the array size.
    /// </summary>
    public enum eQuestID
    {
        NONE,
        COLLECT_TRASH,
        MAP01_COMPLETE_TUTORIAL,
        COLLECT_SHIP,
        MAP03_FREE_ASTROMONKEY,
        MAP06_RESCUE_GRAVONITES,
        MAP07_DEFEAT_ASTROMONKEY,
        MAP07_DESTROY_GLADYS,
        MAP08_DEFEAT_WC_WORM,
        MAP09_GET_SCUBAGO,
        MAP11_RESCUE_GRAVONITES,
        MAP12_DEFEAT_WORM,
        MAP12_DEFEAT_ASTROMONKEY,
        MAP15_RESCUE_GRAVONITES,
        MAP16_DEFEAT_SCOLOPENDRA,
        MAP16_GET_LEGENDARY_WEAPON,
        MAP20_DEFEAT_FUSIONBOT,
        MAP08_FIND_GOLDEN_IDOLS,
        QUEST_PLACEHOLDER_1,
        QUEST_PLACEHOLDER_2,
        QUEST_PLACEHOLDER_3,

        MAX_QUEST_ID
    };

    public enum eEventID
    {
        NONE,
        GET_2000_CREDITS,
        FIRST_LEVELUP,
        GRAVONITE_FIRST_ENCOUNTER,
        MAP08_FOUND_WORKSHOP,

        MAP08_OPEN_TELEPORT_ROOM,
        MAP08_FOUND_TELEPORT_ROOM,
        MAP08_LEGENDARY_WP_REQUESTED,
        MAP08_MINE_DOOR_OPEN,
        MAP08_OPEN_TEMPLE_ZONE,

        MAP16_GET_SCOLOPENDRA_KEY,
        MAP11_FOUND_TELEPORT,
        MAP12_FOUND_TELEPORT,
        MAP14_FOUND_TELEPORT,
        MAP16_FOUND_TELEPORT,
        MAP20_FOUND_TELEPORT,
        EVENT_PLACEHOLDER_1,
        MAP08_FOUND_SHOP, 
        MAP09_OPEN_SCUBAGO_DOOR, 
        MAP18_GET_SKYTEMPLE_KEY, 
        MAP08_SCUBAGO_REQUESTED, 

        FOUND_IDOL_1,
        FOUND_IDOL_2,
        FOUND_IDOL_3,
        FOUND_IDOL_4,
        FOUND_IDOL_5,
        FOUND_IDOL_6,
        FOUND_IDOL_7,
        FOUND_IDOL_8,
        FOUND_IDOL_9,
        FOUND_IDOL_10,
        FOUND_IDOL_11,
        FOUND_IDOL_12,
        FOUND_IDOL_13,
        FOUND_IDOL_14,
        FOUND_IDOL_15,
        FOUND_IDOL_16,
        FOUND_IDOL_17,
        FOUND_IDOL_18,
        FOUND_IDOL_19,
        FOUND_IDOL_20,

        EVENT_PLACEHOLDER_2,
        EVENT_PLACEHOLDER_3,
        EVENT_PLACEHOLDER_4,
        EVENT_PLACEHOLDER_5,

        MAX_EVENT_ID
    }
    public bool[] events;

    #region SINGLETON

    private static QuestsManager _instance;
    public static QuestsManager instance
    {
        get
        {
            // The first read creates a GameObject carrying the component, and DontDestroyOnLoad
            // keeps it and its progress across scene changes; quests and events stay empty until
            // Initialize.
            if (_instance == null)
            {
                GameObject go = new GameObject("QuestsManager");

                _instance = go.AddComponent<QuestsManager>();

                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    #endregion

    public void Initialize()
    {
        // Rebuilds everything from the templates, so calling it again resets all counts,
        // completion flags and events.
        quests = new QuestData[(int)eQuestID.MAX_QUEST_ID];

        int requiredObjs;
        int c = 0;

        for (eQuestID i = eQuestID.NONE; i != eQuestID.MAX_QUEST_ID; i = (eQuestID)((int)i + 1))
        {
            // Tag
            quests[(int)i].tag = i.ToString();

            // Quest ID
            quests[(int)i].questID = i;

            // Started
            quests[(int)i].completed = false;

            // Objetivos.
            requiredObjs = objsPerQuest[(int)i];
            quests[(int)i].objectives = new QuestObjective[requiredObjs];

            // Cargamos los objetivos para la misión
            for (int j = 0; j < requiredObjs; j++)
            {
                // Struct assignment copies the template, so each quest keeps its own count; c
                // walks allObjs across all quests.
                quests[(int)i].objectives[j] = allObjs[c];
                c++;
            }
        }

        // Eventos
        events = new bool[(int)eEventID.MAX_EVENT_ID];
    }

    // Lo llama el item de misión que tiene un notificador
    public void NotifyQuestItemAction(QuestNotifier questNotifier)
    {
        // After the loop, the completion check runs only for quests not yet marked, so this path
        // reaches OnQuestCompleted once per quest.
        int questID = (int)questNotifier.questID;

        // Every objective whose tag matches is incremented with no cap, so counts may pass
        // required; an unmatched tag changes no count.
        for (int i = 0; i < quests[questID].objectives.Length; i++)
        {
            if (quests[questID].objectives[i].tag == questNotifier.objectTag)
            {
                // NOTA: Permitimos que los items de misión repetidos, cuenten como válidos para los objetivos.
                quests[questID].objectives[i].count++;
            }
        }

        // Control de misión completada...
        if (!IsQuestCompleted(questNotifier.questID) && CheckQuestObjectivesCompleted(questNotifier.questID))
            GameState.instance.levelManager.sceneControl.OnQuestCompleted(questNotifier.questID);
    }

    // SOLO PARA ITEMS ESPECIALES...
    public void NotifyQuestItemAction(eQuestID questID, string objectTag, Global.eItemState actionState = Global.eItemState.NONE)
    {
        // Buscamos el objetivo de la misión
        for (int i = 0; i < quests[(int)questID].objectives.Length; i++)
        {
            // Matching objectives are incremented and clamped at required, so with required 2 a
            // count of 2 stays 2. The check afterwards has no already-completed test, so each call
            // made while all objectives are met reaches OnQuestCompleted.
            if (quests[(int)questID].objectives[i].tag == objectTag)
            {
                quests[(int)questID].objectives[i].count++;

                if (quests[(int)questID].objectives[i].count > quests[(int)questID].objectives[i].required)
                    quests[(int)questID].objectives[i].count = quests[(int)questID].objectives[i].required;
            }
        }

        // Control de misión completada...
        if (CheckQuestObjectivesCompleted(questID))
            GameState.instance.levelManager.sceneControl.OnQuestCompleted(questID);
    }

    // Lo llama el SceneControl...
    public void NotifyEvent(eEventID eventID)
    {
        // Only the first notification of an event sets its flag and reaches OnEventCompleted;
        // repeats return here.
        if (events[(int)eventID] == true)
            return;

        events[(int)eventID] = true;

        // Control del evento...
        GameState.instance.levelManager.sceneControl.OnEventCompleted(eventID);
    }

    #region CONSULTAS PARA DEBUG

    public QuestData GetQuestData(eQuestID questID)
    {
        return quests[(int)questID];
    }

    public int GetObjectiveCount(eQuestID questID, string objectiveTag)
    {
        var data = quests[(int)questID];

        // Returns the count of the first objective with the tag, or 0 when the quest has none.
        foreach (QuestObjective qo in data.objectives)
        {
            if (qo.tag == objectiveTag)
                return qo.count;
        }

        return 0;
    } 

    #endregion

    public int GetNextIncrementalItemReward()
    {
        int count = GetObjectiveCount(QuestsManager.eQuestID.COLLECT_TRASH, "TRASH_ITEM");

        // 300 plus 100 per TRASH_ITEM counted in COLLECT_TRASH, capped at 2500: a count of 0 gives
        // 300, 5 gives 800, and from 22 onward it stays at 2500.
        int reward = 300 + (count * 100);
        if (reward > 2500)
            reward = 2500;

        return reward;
    }

    public bool IsQuestCompleted(eQuestID questID)
    {
        // Reads the stored flag, which only CheckQuestObjectivesCompleted writes, so it changes
        // only when a notification runs that check.
        return quests[(int)questID].completed;
    }

    public bool IsQuestObjectiveCompleted(eQuestID questID, string objectiveTag)
    {
        var data = quests[(int)questID];

        foreach (QuestObjective qo in data.objectives)
        {
            if (qo.tag == objectiveTag)
                return qo.completed;
        }

        return false;
    }

    public bool IsEventCompleted(eEventID eventID)
    {
        return events[(int)eventID];
    }

    private bool CheckQuestObjectivesCompleted(eQuestID questID)
    {
        // Starts true, so a quest with no objectives, such as NONE, counts as completed; the first
        // unmet objective ends the loop.
        bool completed = true;

        for (int i = 0; i < quests[(int)questID].objectives.Length; i++)
        {
            if (quests[(int)questID].objectives[i].count < quests[(int)questID].objectives[i].required)
            {
                completed = false;
                break;
            }
        }

        // Stores the result as a side effect, which is what IsQuestCompleted later reads.
        quests[(int)questID].completed = completed;

        return completed;
    }
}
