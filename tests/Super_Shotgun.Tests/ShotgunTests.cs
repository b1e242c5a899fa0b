/*
 * Tests a held shotgun's aim, firing, pellet spread, reloading and ammo options, and checks that
 * bullets stop. Each test issues Host commands (directions, throw, pick-up, click, mouse
 * position), then reads the host's status text, the room's update list or the objects themselves.
 * Custom.VecToDeg is used with 0 as up and -90 as left, which the asserts rely on.
 */
using System;
using System.Linq;
using DinoLib;
using RWCustom;
using Super_Shotgun;
using UnityEngine;
using Xunit;

public class ShotgunTests : GameTest {
	[Fact]
	public void AimFollowsKeysMouseAndAScavengersHead() {
		Shotgun gun = Start();
		host.Run("y=1");
		// After an up-then-left input with throw, one empty frame leaves the aim at 0, straight
		// up. Pressing left alone then gives -90.
		host.Run("x=-1 thrw");
		host.Run("");
		Assert.Equal(0f, Custom.VecToDeg(gun.aimDir), 2);
		host.Run("x=-1");
		Assert.Equal(-90f, Custom.VecToDeg(gun.aimDir), 2);

		host.Run("opt ShotgunMouseAim true");
		gun = Start();
		host.Run("mouse=500,46");
		// With mouse aim on, a mouse at (500, 46) points the gun right, checked to the whole
		// degree.
		Assert.Equal(90f, Custom.VecToDeg(gun.aimDir), 0);

		Scavenger scavenger = new(new AbstractCreature(host.game.world, default, host.game.GetNewID()), host.game.world) { HeadLookDir = new Vector2(0f, -1f) };
		// The player's hand and the gun's holders are cleared first, so the scavenger becomes the
		// gun's only holder.
		host.player.grasps[0] = null;
		gun.grabbedBy.Clear();
		scavenger.Grab(gun, 0);
		gun.Update(false);
		// A head looking straight down gives 180 or -180, so the absolute value is compared.
		Assert.Equal(180f, Math.Abs(Custom.VecToDeg(gun.aimDir)), 2);
	}

	[Fact]
	public void ThrowFiresPelletsThatHurtTheCreature() {
		Shotgun gun = Start();
		host.Run("x=1 *8");
		string shot = host.Run("thrw");
		Assert.Contains("ammo 2 reload 50 aim (1.0, 0.0) bullets 30 ", shot);
		Assert.Contains(" deaf 60 ", shot);
		Assert.Contains(" sounds Bomb_Explode", shot);
		// After eight frames moving right, the shot throws both the player and the gun left faster
		// than 20.
		Assert.True(host.player.mainBodyChunk.vel.x < -20f && gun.firstChunk.vel.x < -20f);
		// The light is dark on the firing frame and back at full alpha one frame later.
		Assert.Equal(0f, gun.light.setAlpha);
		host.Run("");
		Assert.Equal(1f, gun.light.setAlpha);
		host.Run("*10");
		Assert.InRange(host.creature.health, -5f, 0.9f);
		Assert.Same(host.player.abstractCreature, host.creature.killTag);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PelletsSpreadEvenlyOrAtRandom(bool random) {
		host.Run("opt IsShotgunRandom " + random);
		Start();
		host.Run("x=1");
		host.Run("thrw");
		float[] angles = host.room.updateList.OfType<Bullet>().Select(b => Custom.VecToDeg(b.dir)).ToArray();
		Assert.All(angles, angle => Assert.InRange(angle, 83f - 0.01f, 97f + 0.01f));
		// Even spread puts pellet i at 83 + 14i/30. For example, i = 15 gives 90 and i = 29 gives
		// about 96.53. Random spread must miss this layout by 0.01 or more somewhere.
		Assert.Equal(!random, angles.Select((angle, i) => Math.Abs(angle - (83f + 14f / 30 * i))).Max() < 0.01f);
	}

	[Fact]
	public void EmptyGunClicksAndFiresNothing() {
		Start("give shotgun 0");
		// Splitting on "creature" drops the creature status so that only the gun's part is
		// compared.
		Assert.EndsWith("ammo 0 reload -1 aim (0.0, 0.0) bullets 0 ", host.Run("thrw").Split("creature")[0]);
	}

	[Fact]
	public void NextShotWaitsForTheReloadWithClicksAt15And5() {
		Start();
		host.Run("thrw");
		string[] frames = host.Run("thrw *50").Split(Environment.NewLine);
		Assert.All(frames.Take(49), frame => Assert.Contains("ammo 2 ", frame));
		Assert.Contains("ammo 1 ", frames[49]);
		// The shot lands on index 49, so the clicks at 34 and 44 come 15 and 5 frames before it.
		Assert.Equal(new[] { 34, 44 }, Enumerable.Range(0, 50).Where(i => frames[i].EndsWith("Snail_Warning_Click")));
	}

	[Fact]
	public void HoldingPickUpWithABombReloadsEight() {
		Start();
		host.Run("give bomb");
		// Thirty-nine frames of holding pick-up do not reload. The fortieth frame adds 8 (3 to
		// 11), empties the second hand and shows the attached sprite.
		Assert.Contains("ammo 3 ", host.Run("pckp *39"));
		string reloaded = host.Run("pckp");
		Assert.Contains("ammo 11 ", reloaded);
		Assert.EndsWith("hands Shotgun,- sprite ShotgunAttached sounds Gate_Clamp_Lock", reloaded);
		// With no bomb left, another forty frames of holding leaves the ammo at 11.
		Assert.Contains("ammo 11 ", host.Run("pckp *40"));
	}

	[Fact]
	public void InfiniteAmmoAndTheMouseButtonOptions() {
		host.Run("opt ShotgunInfiniteAmmo true");
		host.Run("opt ShotgunMouseButton true");
		Start();
		Assert.Contains("ammo 9999 ", host.Run("thrw"));
		// Infinite ammo starts at 9999 and still counts down. The mouse click fires like the throw
		// key.
		Assert.Contains("ammo 9998 ", host.Run("click"));
	}

	[Fact]
	public void BulletEndsAtAWallOrPastItsRange() {
		Shotgun gun = Start();
		Bullet up = new(gun, host.player.mainBodyChunk, host.room, new Vector2(300f, 150f), new Vector2(0f, 1f), 1000f, 0.2f, 35f, 50f, Color.white, 3f, 0.1f, 1, 1f);
		// The two bullets differ in direction and in the sixth argument, 1000 for up and 70 for
		// left.
		Bullet left = new(gun, host.player.mainBodyChunk, host.room, up.pos, new Vector2(-1f, 0f), 70f, 0.2f, 35f, 50f, Color.white, 3f, 0.1f, 1, 1f);
		host.room.updateList.AddRange(new[] { up, left });
		host.Run("*2");
		Assert.True(left.slatedForDeletetion && !up.slatedForDeletetion);
		host.Run("*2");
		Assert.True(up.slatedForDeletetion);
		// The upward bullet stops near y = 280. The creature's full health shows that neither
		// bullet hit it.
		Assert.InRange(up.pos.y, 279f, 281f);
		Assert.Equal(1f, host.creature.health);
	}
}
