// The game slots of the main menu: a game saved at a save point shown in its slot and loaded from it, the
// slot deleted through its confirm window, a new game started in an empty slot (the prologue, Map 00).
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public abstract class SlotsTest : MenuTest {
	protected static string SlotText(int slot, string text) {
		return Text("GameSlots/Slot" + slot + "/FocusGraphic/" + text);
	}

	protected static bool SlotShows(int slot, string what) {
		return GameObject.Find("MainMenu").transform.Find("GameSlots/Slot" + slot + "/FocusGraphic/" + what).gameObject.activeSelf;
	}

	// GameState's save slot in use (-1: none yet).
	protected static int SaveSlot {
		get { return (int)typeof(GameState).GetField("currentSaveSlot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameState.instance); }
	}

	protected string SlotFile(int slot) {
		return Path.Combine(dataPath, "SteamCloud", "SavedGame" + slot + ".dat");
	}

	// Boots the test room, walks to its save point and saves there (ACTION), as a player would.
	protected void SaveInTestRoom() {
		BootRoom();
		WalkTo(Maps.TestRoomSavePointX);
		SaveAt(Maps.TestRoomSavePointID);
		Assert.True(File.Exists(SlotFile(0)));
		GameHost.Run(1f);
	}

	// ACCEPT on the focused slot: the cartridge goes in, the screen fades, the game loads.
	protected static void StartSlot(string scene) {
		Go("ACCEPT");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == scene, 5f));
	}
}

public class SlotsTests : SlotsTest {
	[Fact]
	public void SavedSlotShowsAndLoadsThenIsDeletedAndAnEmptySlotStartsThePrologue() {
		SaveInTestRoom();
		QuitToTitle();
		Go("ACCEPT");
		Assert.Equal(MenuManager.eMenuScreenType.GAME_SLOTS, GameHost.MenuScreen);
		Assert.Equal(("LEVEL 1", "TEST ROOM"), (SlotText(1, "TxtLevel"), SlotText(1, "TxtSector")));
		Assert.Matches(@"^\(0:00:0\d played\)$", SlotText(1, "TxtPlayedTime"));
		Assert.True(SlotShows(2, "TxtNewGame"));

		StartSlot("TestRoom_1");
		GameHost.Run(0.5f);
		Assert.Equal(SceneControl.eMapEnterMode.LOADED_GAME, GameState.instance.mapEnterMode);
		Assert.Equal(Maps.TestRoomSavePointX, X, 1);
		Assert.Equal(0, SaveSlot);

		QuitToTitle();
		Go("ACCEPT", "ACTION");
		Assert.Equal("DELETE GAME 1.\nAre you sure?", Text("GameSlots/ConfirmWindow/TxtConfirm"));
		Go("ACCEPT");
		Assert.False(File.Exists(SlotFile(0)));
		Assert.True(SlotShows(1, "TxtNewGame"));
		Assert.Equal("", SlotText(1, "TxtLevel"));

		Go("RIGHT");
		StartSlot("Map 00");
		Assert.Equal(1, SaveSlot);
		Assert.Equal("Map 00", GameState.instance.loadedSceneName);
		Assert.True(GameHost.RunUntil(() => GameObject.Find("TutorialSign1") != null, 20f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}

public class SlotRuleTests : SlotsTest {
	// GameState.LoadSavedGame and ScreenGameSlots: a slot file of another SAVEGAME_FILE_VERSION shows BAD FORMAT and
	// is not loaded (ACCEPT starts a new game, the file stays); an unreadable one, or one holding a type that the game
	// never saves (never made), is reported and shows NEW GAME.
	[Fact]
	public void SlotFilesOfAnotherVersionOrUnreadableAreNotLoaded() {
		BootMenu();
		Directory.CreateDirectory(Path.GetDirectoryName(SlotFile(0)));
		using (FileStream f = File.Create(SlotFile(0))) {
#pragma warning disable SYSLIB0011
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(f,
				new GameDataSaver.SaveSlotBriefData { savegameFileVersion = GameState.SAVEGAME_FILE_VERSION - 1, currentLevel = 9, sectorName = "MAP_NAME_05" });
#pragma warning restore SYSLIB0011
		}
		File.WriteAllBytes(SlotFile(1), new byte[] { 1, 2, 3, 4, 5 });
		using (FileStream f = File.Create(SlotFile(2))) {
#pragma warning disable SYSLIB0011
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(f, new ForeignSlotData());
#pragma warning restore SYSLIB0011
		}

		Go("ACCEPT");
		Assert.True(SlotShows(1, "TxtBadFormat"));
		Assert.Equal(("", false), (SlotText(1, "TxtLevel"), SlotShows(1, "TxtNewGame")));
		Assert.True(SlotShows(2, "TxtNewGame"));
		Assert.True(SlotShows(3, "TxtNewGame"));
		Assert.False(ForeignSlotData.made);
		Assert.Equal(2, EngineLoop.ErrorCount);

		StartSlot("Map 00");
		Assert.Equal(0, SaveSlot);
		Assert.True(File.Exists(SlotFile(0)));
	}

	// ScreenGameSlots' delete: ACTION on a slot asks first; NO and CANCEL close the window and keep the game, the
	// focus back on the slot; ACTION on BACK asks nothing.
	[Fact]
	public void DeleteAsksFirstAndNoOrCancelKeepTheGame() {
		SaveInTestRoom();
		QuitToTitle();
		Go("ACCEPT", "ACTION", "RIGHT", "ACCEPT");
		Assert.Null(GameObject.Find("ConfirmWindow"));
		Go("ACTION", "CANCEL");
		Assert.Null(GameObject.Find("ConfirmWindow"));
		Assert.Equal("Slot1", Focus);
		Assert.True(File.Exists(SlotFile(0)));
		Assert.Equal("LEVEL 1", SlotText(1, "TxtLevel"));
		Go("RIGHT", "RIGHT", "RIGHT", "ACTION");
		Assert.Equal("OptBack", Focus);
		Assert.Null(GameObject.Find("ConfirmWindow"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// ScreenGameSlots' skins: with Bat-Willy and Gravos' hero achieved, an empty slot offers the character; UP
	// changes it and the new game starts with that character.
	[Fact]
	public void SkinChosenOnAnEmptySlotStartsTheNewGame() {
		BootMenu();
		Go("ACCEPT");
		Assert.Null(GameObject.Find("CharacterSelector"));
		Go("CANCEL");
		foreach (var id in new[] { AchievementsManager.eAchievementID.BAT_WILLY, AchievementsManager.eAchievementID.GRAVOS_HERO })
			AchievementsManager.instance.NotifyAchievement(id, 1000);
		Go("ACCEPT", "UP");
		Assert.Equal(1, GameObject.Find("MainMenu").transform.Find("GameSlots/Slot1/CharacterSelector").GetComponent<CharacterSelector>().charID);
		StartSlot("Map 00");
		Assert.Equal("BatWilly", Char.name);
		Assert.Equal(1, Status.currentCharacterID);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}

// A type that no save file of the game holds: records whether a slot file ever made one.
[System.Serializable]
public class ForeignSlotData {
	public static bool made;

	[System.Runtime.Serialization.OnDeserialized]
	void Made(System.Runtime.Serialization.StreamingContext context) {
		made = true;
	}
}
