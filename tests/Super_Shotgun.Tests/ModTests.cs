/*
 * Tests how the shotgun mod registers itself, how its options reach a game, and how it saves,
 * parses and limits the item. Every test goes through a Host that runs text commands against a
 * live game and returns status text. GameTest's constructor first sets six options to known
 * values, and Start then begins a game and puts a shotgun in the player's first hand. Parallel
 * runs are switched off for the assembly because the tests share Host's static rainWorld and its
 * active-mod setting.
 */
using System.Linq;
using DinoLib;
using Fisobs.Core;
using Fisobs.Items;
using ImprovedInput;
using Menu.Remix.MixedUI;
using Modding.Expedition;
using Super_Shotgun;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs on the example's host, with the options it changes set back first.
public abstract class GameTest {
	protected readonly Host host = new();

	protected GameTest() {
		// The defaults are: even pellet spread, keyboard aim, no mouse-button fire, finite ammo,
		// 30 pellets and tinnitus on. A test that changes one of these needs no cleanup, because
		// the next test's constructor sets it back.
		foreach (string option in new[] { "IsShotgunRandom false", "ShotgunMouseAim false", "ShotgunMouseButton false", "ShotgunInfiniteAmmo false", "ShotgunPelletNumber 30", "ShotgunTinitus true" }) {
			host.Run("opt " + option);
		}
	}

	protected Shotgun Start(string give = "give shotgun 3") {
		host.Run("start");
		host.Run(give);
		// The cast throws if the give command left anything other than a Shotgun in grasp 0.
		return (Shotgun)host.player.grasps[0].grabbed;
	}

	/// <summary>
	/// Single throws unless the first camera has exactly one leaser for the object.
	/// </summary>
	protected RoomCamera.SpriteLeaser Leaser(IDrawable obj) => host.game.cameras[0].spriteLeasers.Single(l => l.drawableObject == obj);
}

public class ModTests : GameTest {
	[Fact]
	public void LoadingRegistersTheItemOptionsKeyAtlasAndPerk() {
		Assert.True(Content.fisobs.ContainsKey("SuperShotgun"));
		Assert.IsType<ShotgunRemixMenu>(MachineConnector.GetRegisteredOI("Dino.SuperShotgun"));
		Assert.Equal(KeyCode.C, PlayerKeybind.Get("SuperShotgun:Fire").CurrentBinding(0));
		foreach (string name in new[] { "ShotgunAttached", "ShotgunDettached", "MeatHookFlying", "MeatHookWall", "MeatHookCreature", "icon_SuperShotgun" }) {
			Assert.Equal(name, Futile.atlasManager.GetElementWithName(name).name);
		}
		// Clearing the perks and running PostModsInit once with the mod off and once with it on
		// checks that the perk is added only while the mod is active, and only once.
		CustomPerks.perks.Clear();
		Host.SetActiveMods(false);
		Host.rainWorld.PostModsInit();
		Assert.Empty(CustomPerks.perks);
		Host.SetActiveMods(true);
		Host.rainWorld.PostModsInit();
		Assert.Equal("unl-SuperShotgun", Assert.Single(CustomPerks.perks).ID);
	}

	[Fact]
	public void OptionsTabBindsTheTenSettingsThatReachTheNextGame() {
		OptionInterface options = MachineConnector.GetRegisteredOI("Dino.SuperShotgun");
		options.Initialize();
		OpTab tab = Assert.Single(options.Tabs);
		Assert.Equal("Options", tab.name);
		Assert.Equal(2, tab.items.OfType<OpLabel>().Count());
		// Distinct counts config entries rather than widgets, so two widgets bound to one entry
		// count as one setting.
		Assert.Equal(10, tab.items.OfType<UIconfig>().Select(e => e.cfgEntry).Distinct().Count());
		host.Run("opt ShotgunPelletNumber 5");
		host.Run("opt ShotgunTinitus false");
		Start();
		string shot = host.Run("thrw");
		// The option set to 5 shows up as bullets 5 in the new game, and tinnitus off shows up as
		// deaf 0.
		Assert.Contains("ammo 2 reload 50 aim (0.0, 0.0) bullets 5 ", shot);
		Assert.Contains(" deaf 0 ", shot);
	}

	[Fact]
	public void ShotgunComesFromSaveDataOrAPlainObjectAndSavesItsAmmo() {
		Start("give shotgun 7");
		// The unescaped dots in the pattern match any single character. The saved line ends in the
		// ammo 7, and parsing it again gives 7.
		Assert.Matches("^saved ID.-1.3<oA>SuperShotgun<oA>0.5.1.-1<oA>7; parsed again: ammo 7$", host.Run("save"));
		host.Run("start");
		// Giving a shotgun without a count gives 5 ammo.
		Assert.StartsWith("Shotgun ammo 5: ", host.Run("give shotgun"));
		Assert.IsType<AbstractShotgun>(host.player.grasps[0].grabbed.abstractPhysicalObject);
		Assert.Single(host.room.abstractRoom.entities, e => e.type.value == "SuperShotgun");
	}

	[Theory]
	[InlineData("", false)]
	[InlineData("lots", false)]
	[InlineData("12", true)]
	public void ParseGivesFiveForEmptyOrBadDataAndSandbox(string data, bool sandbox) {
		host.Run("start");
		Fisob fisob = Content.fisobs["SuperShotgun"];
		// The sandbox case passes the first sandbox unlock. Even with well-formed data "12", it
		// still gets 5 ammo.
		AbstractPhysicalObject obj = fisob.Parse(host.game.world, new EntitySaveData(fisob.Type, host.game.GetNewID(), default, data), sandbox ? fisob.SandboxUnlocks[0] : null);
		Assert.Equal(5, ((AbstractGun)obj).Ammo);
	}

	[Fact]
	public void RulesAnswerThroughFisobsAndRefuseASecondShotgun() {
		host.Run("start");
		Assert.Contains(": throwable False, grab OneHand, scavenger scores collect 8 pickup 10 use 10; in hand 0", host.Run("give shotgun 3"));
		// The second give asks while the first shotgun is already held, so the grab answer becomes
		// CantGrab.
		Assert.Contains(": throwable False, grab CantGrab, scavenger scores collect 8 pickup 10 use 10; can't be grabbed now", host.Run("give shotgun 3"));
	}

	[Fact]
	public void PerkPutsAShotgunAndABombInTheStartRoom() {
		// The expedition start reports the start room's contents in order.
		Assert.Equal("room: Player, Creature, ScavengerBomb, Shotgun", host.Run("start expedition"));
		Assert.Equal("icon_SuperShotgun", Futile.atlasManager.GetElementWithName(CustomPerks.perks.Single().SpriteName).name);
	}
}
