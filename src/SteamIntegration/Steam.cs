using System;
using UnityEngine;
using Steamworks;
/// <summary>
/// Custom MonoBehaviour that wraps the Steamworks in somewhat similar way as SteamManager
/// Class doesn't represent full intergration but partial Steam API events that can be used
/// </summary>
public class Steam : MonoBehaviour
{
    // This part is to handle game overlay events
    // Game Overlay is being triggered when Steam browser is being opened, friends chat or smth similar
    // We need this to pause the game when that is being opened
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    /// <summary>
    /// Invoked with true when the Steam overlay opens and false when it closes.
    /// </summary>
    public Action<bool> OnGameOverlayActivated;

    [SerializeField]
    public bool LaunchOnStart = true;

    public bool Initialized { get; private set; }

    // Singleton instance
    private static Steam _instance;
    // Singleton instance generator
    public static Steam instance
    {
        get
        {
            // Created on first access. DontDestroyOnLoad is only usable in play mode, hence the
            // check.
            if (_instance == null)
            {
                GameObject go = new GameObject("Steam");
                _instance = go.AddComponent<Steam>();
                if (Application.isPlaying)
                {
                    DontDestroyOnLoad(_instance.gameObject);                    
                }
            }

            return _instance;
        }
    }

    public void Initialize()
    {
        if(!LaunchOnStart)
        {
            Debug.LogWarning("**************************************************");
            Debug.LogWarning("********************* Steam ha sido desactivado!!!");
            Debug.LogWarning("**************************************************");
            return;
        }

        // A successful init is not repeated; a failed one is retried on the next call.
        if (Initialized)
            return;

        if (SteamManager.Initialized)
        {
            Initialized = true;
            Debug.Log("Welcome to steam! " + getPersonalName());

            // Here we will add callbacks
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnSteamGameOverlayActivated);
        }
        else
        {
            Debug.Log("Steam is not executed!");
        }
    }

    /// <summary>
    /// Indicates achievement progress for stats with bars like:
    /// You diffeted XX Dragons out of XX
    /// </summary>
    /// <param name="ID">Steam ID assigned to bar progress tracker</param>
    /// <param name="currentProgres">value goes in front of "out of"</param>
    /// <param name="maxProgress">value goes after "out of"</param>
    public void IndicateAchievementProgress(string ID, uint currentProgres, uint maxProgress)
    {
        // Achievements already earned are skipped. StoreStats sends the change to the Steam
        // servers.
        if (Initialized && !TestSteamAchievement(ID) )
        {
            SteamUserStats.IndicateAchievementProgress(ID, currentProgres, maxProgress);
            SteamUserStats.StoreStats();
        }
    }    

    /// <summary>
    /// Use this as a callback for a player completing level and earning an achievement or smth
    /// This is to visulally indicate earned achievement in Steam
    /// </summary>
    /// <param name="ID">Steam ID assigned to achievement throug Steam Administration Portal</param>
    public void UnlockSteamAchievement(string ID)
    {
        if (Initialized && !TestSteamAchievement(ID))
        {
            SteamUserStats.SetAchievement(ID);
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// DEBUG function to lock achievemnts in editor
    /// </summary>
    /// <param name="ID">Steam ID assigned to achievement throug Steam Administration Portal</param>
    public void DEBUG_LockSteamAchievement(string ID)
    {
        // Only runs in the editor, and only for an achievement already earned.
        if (Initialized && Application.isEditor && TestSteamAchievement(ID))
        {
            SteamUserStats.ClearAchievement(ID);
        }
    }

    /// <summary>
    /// Reset all stats for the player, in the editor only
    /// </summary>
    /// <returns>True if reset was successfull, otherwise false</returns>
    public bool ResetAllStats(bool bAchievementsToo)
    {
        if( Initialized && Application.isEditor )
            return SteamUserStats.ResetAllStats(bAchievementsToo);
        else
            return false;
    }

    /// <summary>
    /// Checks to see if this steam user has earned a given Achievement on Steam Servers
    /// </summary>
    /// <param name="ID">Steam ID assigned to achievement throug Steam Administration Portal</param>
    /// <returns>True if user earned that Achievement, otherwize false</returns>
    public bool getSteamAchievementStatus(string ID)
    {
        return TestSteamAchievement(ID);
    }

    private bool TestSteamAchievement(string ID)
    {
        // Returns false when Steam is not running, so a locked achievement and an unavailable
        // Steam look the same to callers.
        if (SteamManager.Initialized)
        {
            bool ret;
            SteamUserStats.GetAchievement(ID, out ret);
            return ret;
        }
        return false;
    }

    /// <summary>
    /// Load specified file from Steam Cloud
    /// </summary>
    public bool LoadInRemoteStorage(string pchFile, ref byte[] pvData, ref int cubDataToRead)
    {        
        if (SteamManager.Initialized)
        {
            Int32 fSize = SteamRemoteStorage.GetFileSize(pchFile);
            // For a missing or empty file, pvData and cubDataToRead keep the values passed in.
            // Pass cubDataToRead as 0 so that this case returns false.
            if (fSize != 0)
            {
                pvData = new byte[fSize];
                // cubDataToRead becomes the number of bytes actually read.
                cubDataToRead = SteamRemoteStorage.FileRead(pchFile, pvData, fSize);
            }

            if (cubDataToRead != 0)
                return true;
            else
                return false;
        }        

        return false;       
    }

    public bool SaveInRemoteStorage(string pchFile, ref byte[] pvData, int cubDataToWrite)
    {
        // pvData is passed by ref but never replaced here.
        if (SteamManager.Initialized)
            return SteamRemoteStorage.FileWrite(pchFile, pvData, cubDataToWrite);
        else
            return false;
    }

    public bool DeleteInRemoteStorage(string pchFile)
    {
        if (SteamManager.Initialized)
            return SteamRemoteStorage.FileDelete(pchFile);
        else
            return false;
    }

    private void OnSteamGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // m_bActive is non-zero while the overlay is open.
        if (OnGameOverlayActivated != null)
            OnGameOverlayActivated(pCallback.m_bActive != 0);
    }

    public bool IsSteamInterfaceEnabled()
    {
        return SteamManager.Initialized && SteamGameServerUtils.IsOverlayEnabled();
    }

    private string getPersonalName()
    {
        if (SteamManager.Initialized)
            return SteamFriends.GetPersonaName();
        else
            return "";
    }

    private void showFriends()
    {
        if (SteamManager.Initialized)
        {
            int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
            Debug.Log("[STEAM-FRIENDS] Listing " + friendCount + " Friends.");
            for (int i = 0; i < friendCount; ++i)
            {
                CSteamID friendSteamID = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
                string friendName = SteamFriends.GetFriendPersonaName(friendSteamID);
                EPersonaState friendState = SteamFriends.GetFriendPersonaState(friendSteamID);
                Debug.Log("-->" + friendName + " is " + friendState);
            }
        }
    }

    private void showCloudFileNames()
    {
        if (SteamManager.Initialized)
        {
            int fileCount = SteamRemoteStorage.GetFileCount();
            Debug.Log("[STEAM-CLOUD] Listing " + fileCount + " File");
            for (int i = 0; i < fileCount; ++i)
            {
                int size;
                string friendName = SteamRemoteStorage.GetFileNameAndSize(i, out size);                
                Debug.Log("-->" + friendName + " ( " + size + " ) ");
            }
        }
    }

    private void showSteamID()
    {
        if (SteamManager.Initialized)
        {            
            Debug.Log(SteamUser.GetSteamID());
        }
    }
}
