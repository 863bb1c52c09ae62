// Job 14, NPCs, dialogs and quests: in TestRoom_1 the character presses ACTION by an NPC and the HUD's dialog
// window types the conversation of its XML (sentences from the language's book), ACCEPT going on to the end; a quest
// is given (an event zone), advanced by its items and completed (its dialog). Then the rules they rest on: the pause
// while talking, a sign's dialogs in turn, events that fire once.
// The NPCs and quest pieces come from host/Npcs.cs, placed beside the character.
using UnityEngine;
using Xunit;

public class NpcsTests : GameTest {
	DialogWindow Window { get { return HUDManager.instance.dialogWindow; } }

	// The window's paragraph once typed out (the "press a key" cursor shows).
	string Paragraph() {
		Assert.True(GameHost.RunUntil(() => Window.gameObject.activeInHierarchy && Window.cursor.activeInHierarchy, 5f));
		return Window.textMesh.text;
	}

	// The avatar of the one speaking (DialogsManager.characters: the XML node's name).
	string Speaker { get { return Tk2dAssets.SpriteName(Window.avatar.spriteId); } }

	// Walks to a talker placed 0.6 ahead until the ACTION icon shows, then presses ACTION.
	void TalkTo(string npc) {
		Npcs.Place(npc, X + 0.6f, Ground);
		Assert.True(HoldUntil("RIGHT", () => ActionIcon.enabled));
		GameHost.Press("ACTION");
	}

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
		Npcs.Place("WorkshopZone", X + 0.9f, Ground);
		for (int i = 0; i < 6; i++) Npcs.Place("ShipPart", X + 1.5f + 0.25f * i, Ground);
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
		GameHost.Run(0.8f);
		float x = X;
		GameHost.Press("RIGHT", 0.5f);
		Assert.Equal(x, X);
		Assert.StartsWith("Gather round", Window.textMesh.text);
		Assert.False(Window.cursor.activeInHierarchy);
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
			Items.Place("Gem", X + 0.5f, Ground).GetComponent<BaseItem>().itemInfo.intValue = 2000;
			GameObject coupon = Npcs.Place("ScubaGoCoupon", X + 0.8f, Ground);
			Assert.True(HoldUntil("RIGHT", () => Status.credit == 2000 * n));
			if (n == 1) {
				Assert.Equal("2000 credits already! The shop will love me.", Paragraph());
				GameHost.Press("ACCEPT");
			}
			Assert.True(HoldUntil("RIGHT", () => coupon == null || !coupon.GetComponent<Collider2D>().enabled));   // picked up
			Assert.True(QuestsManager.instance.IsQuestCompleted(QuestsManager.eQuestID.MAP09_GET_SCUBAGO));
			Assert.Equal(1, QuestsManager.instance.GetObjectiveCount(QuestsManager.eQuestID.MAP09_GET_SCUBAGO, "GET_SCUBAGO"));
		}
		GameHost.Run(1f);
		Assert.False(Window.gameObject.activeInHierarchy);
		Assert.Equal(0, EngineLoop.ErrorCount);
	}
}
