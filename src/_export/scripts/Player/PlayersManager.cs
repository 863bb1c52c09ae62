/*
 * Manages a single player slot and a pool of character GameObjects. On first access it creates
 * itself from a prefab in Resources and keeps itself across scene loads. Awake initializes the
 * player and the first two characters once, and subscribes to gamepad disconnects. Changing skin
 * deactivates the current character and carries its position and rigidbody state over to the new
 * one, which also becomes the camera target. Enemy kills, item pickups and credit are routed into
 * the player's status, and each route is gated by the player's state.
 */
using UnityEngine;

public class PlayersManager:MonoBehaviour
{
	public const int MAX_PLAYERS=1;

	/// <summary>
	/// GetPlayer and ApplyItemEffect index this array by (int)Global.ePlayerId; everything else
	/// reads index 0, so it needs at least one element.
	/// </summary>
	public Player[] players;
	/// <summary>
	/// Indexed by character ID in SetCharacterToPlayer; Initialize touches indices 0 and 1, so at
	/// least two entries are required.
	/// </summary>
	public GameObject[] charactersGO;
	public Player player1
	{
		get{return players[0];}
	}
	public Character character1
	{
		get{return players[0].character;}
	}
	private bool initialized;
	/// <summary>
	/// Scratch storage shared by BackupRigidbodyData and RestoreRigidbodyData; it keeps its values
	/// until the next backup, even when a swap does not restore them.
	/// </summary>
	private Global.BasicRigidbodyBackup rigidbodyBackup;
	
	private static PlayersManager _instance;
	public static PlayersManager instance
	{
		get
		{
			// The first access loads and instantiates the PlayersManager prefab and marks it
			// DontDestroyOnLoad; later accesses return the cached component.
			if (_instance == null)
			{
				GameObject go=Instantiate(Resources.Load("PlayersManager")) as GameObject;
				_instance=go.GetComponent<PlayersManager>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	void Awake()
	{
		Initialize();
	}
	
	private void Initialize()
	{
		// Makes Initialize run once, so the disconnect handler is not subscribed twice.
		if (initialized == true)
		return;
		initialized=true;
		players[0].Initialize();
		charactersGO[0].GetComponent<Character>().Initialize();
		charactersGO[1].GetComponent<Character>().Initialize();
		
		GameInputManager.instance.controllerDisconnectedEvent += OnGamepadDisconnected;
	}
	
	public void SetupPlayersToStartLevel()
	{
	    player1.SetPlayerState(Player.ePlayerState.INGAME);
		// With no character yet, the skin stored in game options is assigned without activating
		// it; otherwise an inactive character is re-enabled, and an active one is left untouched.
		if (player1.character == null)
		{
			SetCharacterToPlayer(GameState.instance.gameOptions.characterSkin, false);
		}
		else if (player1.character.gameObject.activeSelf == false)
		{
			player1.character.gameObject.SetActive(true);
			player1.character.SetupForPlayer(Global.ePlayerId.PLAYER1);
		}
	}

	public void SetCharacterToPlayer(int charID, bool activateCharacter)
	{
		// Falls back to the origin when there is no previous character, and z is forced to -0.1 in
		// both cases; e.g. an old character at (3, 2, 0) puts the new one at (3, 2, -0.1).
		Vector3 targetPosition=Vector3.zero;
		if (player1.character != null)
		{
			// The outgoing character's velocity and kinematic flag are saved before Deactivate,
			// and copied to the new character only when activateCharacter is true.
			BackupRigidbodyData(player1.character.GetComponent<Rigidbody2D>());
			targetPosition=player1.character.transform.position;
			player1.character.Deactivate();
		}
		targetPosition.z=-0.1f;
		player1.currentStatus.currentCharacterID=charID;
		// The choice is also written to game options, which SetupPlayersToStartLevel reads when no
		// character is assigned.
		GameState.instance.gameOptions.characterSkin=charID;
		if (activateCharacter)
		{
			charactersGO[charID].SetActive(true);
		}
		player1.character=charactersGO[charID].GetComponent<Character>();
		player1.character.SetupForPlayer(Global.ePlayerId.PLAYER1);
		player1.character.transform.position=targetPosition;
		GameCameraControl.instance.SetTarget(player1.character.gameObject);

		// Only on a live swap: restore physics, tell the scene CHARACTER_SKIN_CHANGED, and
		// broadcast OnPauseGame or OnResumeGame so the new character matches the level's pause
		// state.
		if (activateCharacter)
		{
			RestoreRigidbodyData(player1.character.GetComponent<Rigidbody2D>());
			GameState.instance.levelManager.sceneControl.OnSceneEvent("CHARACTER_SKIN_CHANGED", "");
			if (GameState.instance.levelManager.isPaused)
			{
				player1.character.gameObject.BroadcastMessage("OnPauseGame");
			}
			else
			{
				player1.character.gameObject.BroadcastMessage("OnResumeGame");
			}
		}
	}
	
	public void SetupPlayersForCutscene()
	{
		player1.SetPlayerState(Player.ePlayerState.IN_CUTSCENE);
	}
	
	private void BackupRigidbodyData(Rigidbody2D rb)
	{
		rigidbodyBackup.velocity=rb.velocity;
		rigidbodyBackup.isKinematic=rb.isKinematic;
	}
	
	private void RestoreRigidbodyData(Rigidbody2D rb)
	{
		rb.velocity=rigidbodyBackup.velocity;
		rb.isKinematic=rigidbodyBackup.isKinematic;		
	}
	
	//SENDERS PROCESSING (SIMILAR MESSAGES SYSTEM)
	public Player GetPlayer(Global.ePlayerId playerId)
	{
		// Precondition: (int)playerId must be a valid index into players.
		return players[(int)playerId];
	}

    public void SendEnemyDeathPoints(Global.ePlayerId playerId, Enemy.StatusData enemyData)
	{
	    // Points go to player1 only while its Player component is enabled; the combo is started
	    // before the enemy's expPoints are added.
	    if (player1.enabled == true)
	    {
	        player1.StartCombo();
	        player1.currentStatus.AddExp(enemyData.expPoints);
	    }
	}

    public void SendItemPickEffect(Global.ePlayerId playerId, BaseItem.ItemInfo itemInfo)
	{
		ApplyItemEffect(playerId, itemInfo);
	}
	
	//ITEMS EFFECTS
	private void ApplyItemEffect(Global.ePlayerId playerId, BaseItem.ItemInfo itemInfo)
	{
		int pIndex=(int)playerId;
		// Pickups are ignored unless the player is INGAME and its character is enabled; item types
		// not listed in the switch have no effect.
		if (players[pIndex].currentStatus.mainState == Player.ePlayerState.INGAME)
		{
			if (players[pIndex].character.enabled == true)
			{
				switch (itemInfo.itemType)
				{
					case BaseItem.eItemType.CREDIT_POINTS:
						players[pIndex].currentStatus.AddCredit(itemInfo.intValue);
						break;
					case BaseItem.eItemType.HP_RESTORE:
						// A positive floatValue heals by that amount, while zero or a negative
						// value restores full HP; e.g. 25 → AddHP(25), 0 → RestoreFullHP().
						if (itemInfo.floatValue > 0)
						{
							players[pIndex].currentStatus.AddHP(itemInfo.floatValue);
						}
						else players[pIndex].currentStatus.RestoreFullHP();
						break;
					case BaseItem.eItemType.HP_MAX_UPGRADE:
						players[pIndex].currentStatus.AddHPMaxBonus(itemInfo.floatValue);
						break;
					case BaseItem.eItemType.JET_RESTORE:
						players[pIndex].currentStatus.RestoreFullJetpack();
						break;
					case BaseItem.eItemType.JET_MAX_UPGRADE:
						players[pIndex].currentStatus.IncreaseJetMax(itemInfo.floatValue);
						break;
					case BaseItem.eItemType.EXP_POINTS:
						players[pIndex].currentStatus.AddExp(itemInfo.floatValue);
						break;
					case BaseItem.eItemType.LEVELUP:
						players[pIndex].currentStatus.LevelUp();
						break;
					case BaseItem.eItemType.WEAPON_COUPON:
						players[pIndex].character.weaponsManager.SetWeaponAvailable(itemInfo.weaponType);
						// A weapon coupon also flags a new shop item; gear coupons do not set this
						// flag.
						players[pIndex].currentStatus.newItemInShop=true;
						break;
					case BaseItem.eItemType.GEAR_COUPON:
						players[pIndex].character.gearsManager.SetGearAvailable(itemInfo.gearType);
						break;
					case BaseItem.eItemType.POWER_UP:
					    players[pIndex].character.SetPowerUp(itemInfo);
						break;
					case BaseItem.eItemType.MINE_AMMO:
						players[pIndex].currentStatus.AddMineLauncherAmmo(itemInfo.intValue);
						break;
					case BaseItem.eItemType.MINE_MAX_UPGRADE:
						players[pIndex].currentStatus.IncreaseMaxMineLauncherAmmo(itemInfo.intValue);
						break;
				}
			}
		}
	}
	
	public void SendCredit(int value)
	{
		// Unlike item pickups, credit only needs the INGAME state; the character is not checked.
		if (players[0].currentStatus.mainState == Player.ePlayerState.INGAME)
		{
			players[0].currentStatus.AddCredit(value);
		}
	}
	
    private void OnGamepadDisconnected()
	{
		// The && short-circuit means the character is only read while INGAME; outside that state a
		// disconnect is ignored here.
		if (player1.currentStatus.mainState == Player.ePlayerState.INGAME && player1.character.currentState == Character.eCharacterState.ACTIVE)
		{
			GameState.instance.ShowPauseMenu(true);
		}
	}

}
