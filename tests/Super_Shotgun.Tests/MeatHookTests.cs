/*
 * Checks the shotgun's meat hook end to end: each test gets a fresh gun from Start, runs frames by
 * passing input text to host.Run, and asserts on the frame text that comes back and on the gun,
 * hook, player and creature objects. HookInTheCeiling is the shared setup for tests that need the
 * hook stuck above the holder, while tests that hit host.creature fire with x=1.
 */
using System.Linq;
using Super_Shotgun;
using UnityEngine;
using Xunit;

public class MeatHookTests : GameTest {
	// Fires the hook straight up: the holder is pushed down, the hook flies and sticks in the ceiling.
	Shotgun HookInTheCeiling() {
		Shotgun gun = Start();
		host.Run("y=1");
		Assert.Matches(" hook MeatHookFlying .* vel \\(0.0, -30.*King_Vulture_Tusk_Shoot$", host.Run("key=C"));
		MeatHook hook = gun.hook;
		Assert.Contains(" hook MeatHookWall at (118.0, 28", host.Run("key=C *2"));
		// The same MeatHook object goes from flying to stuck in the wall, so gun.hook must not be
		// replaced when it hits.
		Assert.Same(hook, gun.hook);
		return gun;
	}

	[Fact]
	public void KeyFiresTheHookThatFliesAndSticksInTheWall() => Assert.True(HookInTheCeiling().hook.impaledInWall);

	[Fact]
	public void HookImpalesTheCreatureAndMovesWithIt() {
		Shotgun gun = Start();
		host.Run("x=1");
		host.Run("key=C");
		string hit = host.Run("");
		Assert.Contains(" hook MeatHookCreature ", hit);
		Assert.EndsWith(" sounds King_Vulture_Tusk_Impale_Creature", hit);
		// The creature starts at health 1 and Violence subtracts the damage as given, so -0.5
		// means the hook dealt 1.5.
		Assert.Equal(-0.5f, host.creature.health, 3);
		Assert.Same(host.player.abstractCreature, host.creature.killTag);
		// The creature is moved 40 pixels up, and the hook must follow it, keeping the same
		// vertical offset.
		Vector2 offset = gun.hook.pos - host.creature.mainBodyChunk.pos;
		host.creature.mainBodyChunk.pos.y += 40f;
		host.Run("");
		Assert.Equal(offset.y, (gun.hook.pos - host.creature.mainBodyChunk.pos).y, 3);
		gun = Start();
		host.Run("x=1 key=C");
		// With the holder's grasp and the gun's grabbedBy both cleared, the gun is no longer held,
		// and the flying hook must still impale.
		host.player.grasps[0] = null;
		gun.grabbedBy.Clear();
		Assert.EndsWith(" King_Vulture_Tusk_Impale_Creature", host.Run(""));
	}

	[Fact]
	public void PickUpReelsInAndPullsTheHolderOrTheCreature() {
		Shotgun gun = HookInTheCeiling();
		float rigidity = gun.hook.rope.rigidity;
		host.Run("pckp *70");
		Assert.True(gun.hook.rope.segmentDst < 2f && gun.hook.rope.rigidity > rigidity);
		Assert.True(host.player.mainBodyChunk.pos.y > 80f);

		gun = Start();
		host.Run("x=1");
		host.Run("key=C");
		host.Run("pckp *70");
		Assert.True(host.creature.mainBodyChunk.pos.x < 280f);
	}

	[Fact]
	public void JumpingInTheAirLetsGo() {
		Shotgun gun = HookInTheCeiling();
		// Reels in until the lower body has been off the ground for more than five frames, so the
		// jump is made in the air; at most 100 frames.
		for (int i = 0; i < 100 && host.player.lowerBodyFramesOffGround <= 5; i++) host.Run("pckp");
		Assert.EndsWith(" sounds Slugcat_Normal_Jump,King_Vulture_Tusk_Out_Of_Terrain", host.Run("jmp"));
		Assert.True(gun.hook.failedLaunch && !gun.hook.impaled);
	}

	[Fact]
	public void HookBackAtTheGunReattaches() {
		Shotgun gun = HookInTheCeiling();
		string frame = "";
		for (int i = 0; i < 200 && gun.hook != null; i++) frame = host.Run("pckp");
		Assert.Contains(" hook none ", frame);
		Assert.EndsWith(" sprite ShotgunAttached sounds King_Vulture_Tusk_Reattach", frame);
		// One more frame lets Room.Update remove the hook and its rope, which leave updateList
		// only after they are slated for deletion.
		host.Run("");
		Assert.Empty(host.room.updateList.OfType<MeatHook>());
		Assert.Empty(host.room.updateList.OfType<MeatHook.MRope>());
	}

	[Fact]
	public void DrawingTurnsTheShotgunAndDrawsTheRopeFromGunToHookInBlack() {
		Shotgun gun = Start();
		host.Run("x=-1");
		FSprite shotgun = Leaser(gun).sprites[0];
		// Aiming left gives a rotation of -180 degrees, and a scaleY of -1 flips the sprite so it
		// is not drawn upside down.
		Assert.Equal(-180f, shotgun.rotation, 2);
		Assert.Equal(-1f, shotgun.scaleY);
		host.Run("key=C");
		Assert.Equal("ShotgunDettached", shotgun.element.name);
		TriangleMesh rope = (TriangleMesh)Leaser(gun.hook.rope).sprites[0];
		Assert.Equal(host.game.cameras[0].currentPalette.blackColor, rope.color);
Assert.InRange(Vector2.Distance(rope.vertices[0], gun.RealMeatHookfirePos), 0f, 1.01f);
		Assert.InRange(Vector2.Distance(rope.vertices[^1], gun.hook.endPos), 0f, 1.01f);
	}
}
