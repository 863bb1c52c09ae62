// NPCs, dialogs and quests: in TestRoom_1 the character presses ACTION by an NPC and the HUD's dialog
// window types the conversation of its XML (sentences from the language's book), ACCEPT going on to the end; a quest
// is given (an event zone), advanced by its items and completed (its dialog). Then the rules they rest on: the pause
// while talking, a sign's dialogs in turn, events that fire once; and in the NPCs' maps (host/NpcMaps.cs), the lines
// that follow the quests, the keepers who open their rooms when asked, and Map 15's rescue after the help kid's talk.
// The NPCs and quest pieces come from host/Npcs.cs, placed beside the character.
using UnityEngine;
using Xunit;

public class NpcsTests : WorldTest {
	DialogWindow Window { get { return HUDManager.instance.dialogWindow; } }

	// The window's paragraph once typed out (the "press a key" cursor shows).
	string Paragraph() {
		// The text is read only once the cursor shows, so a half-typed paragraph is never
		// returned. This fails after 5 s.
		Assert.True(GameHost.RunUntil(() => Window.gameObject.activeInHierarchy && Window.cursor.activeInHierarchy, 5f));
		return Window.textMesh.text;
	}

	// The avatar of the one speaking (DialogsManager.characters: the XML node's name).
	string Speaker { get { return Tk2dAssets.SpriteName(Window.avatar.spriteId); } }

	// Walks to a talker placed 0.6 ahead until the ACTION icon shows, then presses ACTION.
	void TalkTo(string npc) {
		// The talker is placed to the right, so holding RIGHT reaches it.
		Npcs.Place(npc, X + 0.6f, Ground);
		Assert.True(HoldUntil("RIGHT", () => ActionIcon.enabled));
		GameHost.Press("ACTION");
	}

	// Walks up to a map's NPC (it may walk about) until the ACTION icon shows by it, talks and reads its line to the end
	// (unwrapped).
	string Talk(string npc) {
		Transform t = GameObject.Find(npc).transform;
		// The direction is chosen from the NPC's position at the start. The 0.6 bound is needed
		// because a walking NPC can leave the icon showing for another talker.
		Assert.True(HoldUntil(t.position.x > X ? "RIGHT" : "LEFT", () => ActionIcon.enabled && Mathf.Abs(t.position.x - X) < 0.6f, 8f), npc);
		GameHost.Press("ACTION");
		// The window wraps long sentences; the newlines are dropped so a line compares as one
		// sentence.
		string said = Paragraph().Replace("\n", "");
		GameHost.Press("ACCEPT");
		// The next walk or talk must not start while the window is still closing.
		Assert.True(GameHost.RunUntil(() => !Window.gameObject.activeInHierarchy, 1f));
		return said;
	}

	/// <summary>
	/// This is the conversation the NPC will say next, read without talking to it.
	/// </summary>
	static string Line(string npc) { return GameObject.Find(npc).GetComponent<Dialog>().XMLConversation.name; }

	static QuestsManager Quests { get { return QuestsManager.instance; } }

	static bool Open(string door) { return GameObject.Find(door).GetComponent<Door>().currentState == Global.eItemState.OPEN; }

	static float Mark { get { return GameObject.Find("QuestAdvisorMark").transform.position.x; } }

	[Fact]
	public void TalkingWithActionShowsTheXmlDialogToTheEndThenAQuestIsGivenAdvancedAndCompleted() {
		BootRoom();
		TalkTo("Gravonite");
		Assert.Equal("Gather round, little ones. Let me tell you my story.", Paragraph());
		Assert.Equal("Avatar_Willy", Speaker);
		GameHost.Press("ACCEPT");
		Assert.Equal("Yes! Tell us, Willy!", Paragraph());
		Assert.Equal("Avatar_Gravonite", Speaker);
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => !Window.gameObject.activeInHierarchy, 1f));

		// Given: the workshop found (its event); advanced by each part of Gladys picked up; completed at six.
		QuestsManager quests = QuestsManager.instance;
		// The zone at 0.9 comes before the parts at 1.5 to 2.75 (0.25 apart), so the quest is
		// given before the first part is picked up.
		Npcs.Place("WorkshopZone", X + 0.9f, Ground);
		for (int i = 0; i < 6; i++) Npcs.Place("ShipPart", X + 1.5f + 0.25f * i, Ground);
		// A count of 1 after the first part shows the zone gave the quest in time.
		Assert.True(HoldUntil("RIGHT", () => quests.GetObjectiveCount(QuestsManager.eQuestID.COLLECT_SHIP, "SHIP_PART") == 1));
		Assert.True(quests.IsEventCompleted(QuestsManager.eEventID.MAP08_FOUND_WORKSHOP));
		Assert.False(quests.IsQuestCompleted(QuestsManager.eQuestID.COLLECT_SHIP));
		Assert.True(HoldUntil("RIGHT", () => quests.IsQuestCompleted(QuestsManager.eQuestID.COLLECT_SHIP)));
		Assert.Equal("That's all the parts of Gladys! Back to the ship.", Paragraph());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// While a dialog is on, the level is paused (the character does not walk); ACCEPT during the typing shows the
	// whole paragraph at once instead of going on; after the last one the character walks again.
	[Fact]
	public void WhileTalkingThePlayIsPausedAndAcceptFirstCompletesTheTyping() {
		BootRoom();
		TalkTo("Gravonite");
		// 0.8 s starts the typing without ending it; the cursor is still hidden below.
		GameHost.Run(0.8f);
		float x = X;
		GameHost.Press("RIGHT", 0.5f);
		Assert.Equal(x, X);
		Assert.StartsWith("Gather round", Window.textMesh.text);
		Assert.False(Window.cursor.activeInHierarchy);
		// The first ACCEPT only completes the typing. The second one goes on to the next
		// paragraph.
		GameHost.Press("ACCEPT");
		Assert.Equal("Gather round, little ones. Let me tell you my story.", Window.textMesh.text);
		GameHost.Press("ACCEPT");
		Assert.Equal("Yes! Tell us, Willy!", Paragraph());
		GameHost.Press("ACCEPT");
		Assert.True(HoldUntil("RIGHT", () => X > x + 0.3f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// A sign with an InteractDialogLauncher in SEQUENTIAL mode says its next dialog at each talk.
	[Fact]
	public void ASignSaysItsDialogsInTurn() {
		BootRoom();
		TalkTo("TalkingSign");
		Assert.Equal("There is still junk lying around. Let's collect it.", Paragraph());
		GameHost.Press("ACCEPT");
		Assert.True(GameHost.RunUntil(() => !Window.gameObject.activeInHierarchy, 1f));
		// ACTION alone is enough here, since the character still stands by the sign.
		GameHost.Press("ACTION");
		Assert.Equal("I should equip a weapon at the shop machine.", Paragraph());
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// An event happens once (the 2000 credits' dialog is not told again at 4000), and a completed quest counts its
	// objective no more (a second Scuba-Go coupon).
	[Fact]
	public void AnEventTellsItsDialogOnceAndACompletedQuestCountsNoMore() {
		BootRoom();
		for (int n = 1; n <= 2; n++) {
			// The gem is set to 2000 so the credit reaches 2000, then 4000. Only the first round
			// may tell the credits dialog.
			Items.Place("Gem", X + 0.5f, Ground).GetComponent<BaseItem>().itemInfo.intValue = 2000;
			GameObject coupon = Npcs.Place("ScubaGoCoupon", X + 0.8f, Ground);
			Assert.True(HoldUntil("RIGHT", () => Status.credit == 2000 * n));
			if (n == 1) {
				Assert.Equal("2000 credits already! The shop will love me.", Paragraph());
				GameHost.Press("ACCEPT");
			}
			// A picked-up coupon is either destroyed or has its collider turned off.
			Assert.True(HoldUntil("RIGHT", () => coupon == null || !coupon.GetComponent<Collider2D>().enabled));   // picked up
			Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP09_GET_SCUBAGO));
			// The second coupon leaves the count at 1.
			Assert.Equal(1, QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.MAP09_GET_SCUBAGO, "GET_SCUBAGO"));
		}
		// The 4000 credits have had a second to start a dialog, and none shows.
		GameHost.Run(1f);
		Assert.False(Window.gameObject.activeInHierarchy);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 08: Manuel welcomes; the workshop found, he asks for Gladys' parts and the radar's mark goes to the way to the
	// lake; the idols advisor gives his first hint whole, and the first idol's chest moves it on. With the Scuba-Go
	// asked for (at the lake) and the six parts, Manuel asks for the legendary weapon, and the mine's and the teleport
	// room's keepers open their doors at the end of their talk; the teleport room found opens the world's teleports.
	[Fact]
	public void Map08_TheVillagersLinesFollowTheQuestsAndTheKeepersOpenTheirRooms() {
		BootMap("Map 08");
		// Mark is compared to one decimal place.
		Assert.Equal(NpcMaps.Map08Manuel, Mark, 1);
		Assert.Equal("Welcome to our village! My workshop is right behind me, have a look.", Talk("NPC_Manuel"));
		Assert.True(HoldUntil("RIGHT", () => Quests.IsEventCompleted(QuestsManager.eEventID.MAP08_FOUND_WORKSHOP), 3f));
		Assert.Equal("map008_Manuel_GladysParts", Line("NPC_Manuel"));
		Assert.Equal(NpcMaps.Map08TransitEnter, Mark, 1);
		WalkTo(NpcMaps.Map08IdolsAdvisor + 0.3f);   // the far end of his talk spot
		GameHost.Press("ACTION");
		Assert.Equal("The first golden idol hides in a chest here in the village.", Paragraph());
		GameHost.Press("ACCEPT");
		// The advisor's hint alone does not complete the idol event; it is completed by the next
		// talk.
		Assert.False(Quests.IsEventCompleted(QuestsManager.eEventID.FOUND_IDOL_1));
		Assert.Equal("The teleport room is for villagers only.", Talk("NPC_TPDoorKeeper"));
		Assert.True(Quests.IsEventCompleted(QuestsManager.eEventID.FOUND_IDOL_1));
		Assert.Equal("map008_IdolsAdvisor_Idol2", Line("NPC_IdolsAdvisor"));
		Assert.False(Open("TeleportRoomDoor"));

		// The Scuba-Go request is notified directly, since the lake keeper who asks for it is in
		// Map 09.
		Quests.NotifyEvent(QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED);
		// The parts lie behind the character, from 0.6 to 1.85, so it walks LEFT to gather them.
		for (int i = 0; i < 6; i++) Npcs.Place("ShipPart", X - 0.6f - 0.25f * i, Ground);
		Assert.True(HoldUntil("LEFT", () => Quests.IsQuestCompleted(QuestsManager.eQuestID.COLLECT_SHIP), 3f));
		Assert.Equal("That's all the parts of Gladys! Back to the ship.", Paragraph());
		GameHost.Press("ACCEPT");
		Assert.Equal("Time to fix her and get out of here.", Paragraph());
		GameHost.Press("ACCEPT");
		Assert.Equal("I can fix Gladys if you bring me her six parts. They fell into the lake.", Talk("NPC_Manuel"));
		// The end of this talk completes the legendary weapon request.
		Assert.True(Quests.IsEventCompleted(QuestsManager.eEventID.MAP08_LEGENDARY_WP_REQUESTED));
		Assert.Equal(NpcMaps.Map08MineKeeper, Mark, 1);
		Assert.Equal("Manuel sent you? Then I will open the mine for you.", Talk("NPC_MineZoneKeeper"));
		Assert.True(GameHost.RunUntil(() => Open("MineDoor"), 2f));
		Assert.Equal("map008_MineZoneKeeper_DoorOpen", Line("NPC_MineZoneKeeper"));

		Assert.Equal("You are after the Scuba-Go? I will open the teleport room for you.", Talk("NPC_TPDoorKeeper"));
		Assert.True(GameHost.RunUntil(() => Open("TeleportRoomDoor"), 2f));
		WalkTo(NpcMaps.Map08TPDoor);
		GameHost.Press("ACTION");
		// ACTION at the door takes the character to the room's door.
		Assert.True(GameHost.RunUntil(() => X > NpcMaps.Map08TPRoomDoor - 0.3f, 3f));
		Assert.True(HoldUntil("RIGHT", () => Quests.IsEventCompleted(QuestsManager.eEventID.MAP08_FOUND_TELEPORT_ROOM), 3f));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 09: the lake's keeper sends Willy away until Manuel's workshop is found, then asks for a Scuba-Go; asked, its
	// keeper opens his room; with the Scuba-Go both change their lines, and Willy sinks in the lake to Gladys' parts.
	[Fact]
	public void Map09_TheLakesKeeperAsksForTheScubaGoWhoseKeeperOpensItsRoom() {
		BootMap("Map 09");
		Assert.Equal("The lake is dangerous. Stay away from it!", Talk("NPC_WaterZoneKeeper"));
		Assert.False(Quests.IsEventCompleted(QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED));
		// The workshop is in Map 08, so its event is notified here.
		Quests.NotifyEvent(QuestsManager.eEventID.MAP08_FOUND_WORKSHOP);
		Assert.Equal("To dive into the lake you need a Scuba-Go. Ask its keeper.", Talk("NPC_WaterZoneKeeper"));
		Assert.True(Quests.IsEventCompleted(QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED));
		Assert.Equal("I keep the Scuba-Go behind this door.", Talk("NPC_ScubaGoKeeper"));
		Assert.True(GameHost.RunUntil(() => Open("ScubaGoDoor"), 2f));
		Assert.Equal("map009_ScubaGoKeeper_Open", Line("NPC_ScubaGoKeeper"));

		WalkTo(NpcMaps.Map09ScubaDoor);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => X > NpcMaps.Map09RoomDoor - 0.3f, 3f));
		Assert.True(HoldUntil("RIGHT", () => Quests.IsQuestCompleted(QuestsManager.eQuestID.MAP09_GET_SCUBAGO), 3f));
		Assert.Equal("map009_ScubaGoKeeper_Collected", Line("NPC_ScubaGoKeeper"));
		Assert.Equal("map009_WaterZoneKeeper_Open", Line("NPC_WaterZoneKeeper"));
		WalkTo(NpcMaps.Map09RoomDoor);
		GameHost.Press("ACTION");
		Assert.True(GameHost.RunUntil(() => X < NpcMaps.Map09ScubaDoor + 0.3f, 3f));
		Assert.True(HoldUntil("RIGHT", () => Quests.GetObjectiveCount(QuestsManager.eQuestID.COLLECT_SHIP, "SHIP_PART") == 1, 5f));
		// Being more than 1 below the floor's top shows Willy has sunk into the lake.
		Assert.True(Char.transform.position.y < NpcMaps.Map09FloorTop - 1f);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 11: the child asks for help; walking on wakes HueBot (HBMAPA11), whose death opens the cage, the rescue zone
	// completes the quest, and the child's line turns to thanks.
	[Fact]
	public void Map11_TheChildThanksOnceItsFriendsAreRescued() {
		BootMap("Map 11");
		Assert.Equal("My friends are locked in that cage! Please, save them!", Talk("NPC_RescueChild"));
		HueBot bot = Find<HueBot>();
		Assert.Equal(HueBot.eHueSequence.HBMAPA11_NORMAL, bot.currentSequence);
		Assert.True(HoldUntil("RIGHT", () => bot.currentState == Enemy.eState.ACTIVE, 5f));
		Assert.True(Kill(bot, 10f));
		// A destroyed HueBot compares equal to null.
		Assert.True(GameHost.RunUntil(() => bot == null && GameObject.Find("CageDoor").GetComponent<SideDoor>().currentState == Global.eItemState.OPEN, 10f));
		Assert.True(HoldUntil("RIGHT", () => Quests.IsQuestCompleted(QuestsManager.eQuestID.MAP11_RESCUE_GRAVONITES), 8f));
		Assert.Equal("My friends are free! Thank you, Willy!", Talk("NPC_RescueChild"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 15: talking to the help kid before the rescue frees no gravonite (the end of a dialog is sent to every
	// object); HueBot beaten and the cage open, the rescue completes and the three run out; the kid thanks.
	[Fact]
	public void Map15_TheRescueCompletesAfterTalkingToTheKidFirst() {
		BootMap("Map 15");
		// The cast throws if the scene's control is not a Map_15.
		Map_15 sc = (Map_15)GameState.instance.levelManager.sceneControl;
		Assert.Equal("HueBot caged my family! Please, help them!", Talk("NPC_Gravonite_HelpKid"));
		GameHost.Run(2f);
		// Two seconds after the kid's talk, the gravonites are still locked; the end of that
		// dialog did not free them.
		Assert.NotNull(sc.lockedGroup);
		HueBot bot = Find<HueBot>();
		Assert.True(HoldUntil("RIGHT", () => sc.isSequenceActive, 5f));
		Assert.True(GameHost.RunUntil(() => bot.currentState == Enemy.eState.ACTIVE, 6f));
		Assert.True(Kill(bot, 10f));
		Assert.True(GameHost.RunUntil(() => GameObject.Find("CageDoor").GetComponent<SideDoor>().currentState == Global.eItemState.OPEN, 10f));
		// The open cage alone does not free them either.
		Assert.NotNull(sc.lockedGroup);
		Assert.True(HoldUntil("RIGHT", () => Quests.IsQuestCompleted(QuestsManager.eQuestID.MAP15_RESCUE_GRAVONITES), 10f));
		Assert.Equal("Goodbye, Willy! Come back soon!", Paragraph());
		GameHost.Press("ACCEPT");
		// Only the end of the thanks dialog frees the group and ends the sequence.
		Assert.True(GameHost.RunUntil(() => sc.lockedGroup == null && sc.freeGroup.activeSelf && !sc.isSequenceActive, 5f));
		Assert.Equal("map015_GravoniteKid_Thanks", Line("NPC_Gravonite_HelpKid"));
		Assert.Equal(0, EngineLoop.ErrorCount);
	}

	// Map 02: the help sign under the junk's ledge (out of a jump's reach) shows the jetpack's hint (its XML's sentence)
	// while the character stands by it.
	[Fact]
	public void Map02_TheJetpacksHelpSignShowsWhileTheCharacterStandsByIt() {
		BootMap("Map 02");
		HelpSign sign = Find<HelpSign>();
		Assert.False(sign.myBubbleSpr.gameObject.activeSelf);
		WalkTo(NpcMaps.Map02JetpackSign);
		Assert.True(sign.myBubbleSpr.gameObject.activeSelf);
		Assert.Equal("Hold JUMP in the air to use the jetpack.", sign.myTextMesh.text);
		// Two units away from the sign is far enough to hide the bubble.
		WalkTo(NpcMaps.Map02JetpackSign + 2f);
		Assert.False(sign.myBubbleSpr.gameObject.activeSelf);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
