/*
 * A held gun that fires pellet spreads, launches and steers the meat hook, and reloads from
 * scavenger bombs. Each Update sets aimDir from AimDirection, fades a muzzle light for the first
 * ticks after a shot and counts down the cooldown. It then checks, in order: shooting, launching
 * the hook or else reeling it in, releasing it on a jump, reattaching it near the muzzle, and
 * counting held-pickup ticks toward a reload. Abstr.Ammo is spent by Shoot and raised by reloads.
 * The static fields are shared by every instance.
 */
using UnityEngine;
using RWCustom;
using System.Linq;

namespace Super_Shotgun;

public class Shotgun : DinoLib.Gun {
	/// <summary>
	/// Ticks since the last shot; the muzzle light is updated only while this is 6 or less.
	/// </summary>
	public int lastShotTime;
	/// <summary>
	/// Cooldown: Shoot sets it to ShotgunReload, and it drops by one each tick, going below zero.
	/// Shooting and reloading need it below 1, and it clicks at 15 and 5.
	/// </summary>
	public int Counter;

	/// <summary>
	/// Stacking deafness: tinitusCounter is the window in which another shot lengthens tinitusMax.
	/// </summary>
	public int tinitusCounter;
	public int tinitusMax;

	/// <summary>
	/// Ticks of pickup held while holding a bomb; a reload happens when it reaches exactly 40.
	/// </summary>
	public int reloadCounter;

	public static bool ShotgunTinitus;

	public static bool ShotgunRandom;

	public static float ShotgunSpread;
	public static float ShotgunKnockback;
	public static int PelletNum;
	public static float ShotgunDamage;
	public static int ShotgunReload;

	public static bool MouseAim = false;
	public static bool MouseAimButton = false;

    public static bool infiniteAmmo = false;

    public LightSource light;

	/// <summary>
	/// Null while the hook sits in the gun; the sprite, the launch check and the reel, release and
	/// reattach checks all depend on it.
	/// </summary>
	public MeatHook hook;

	public Shotgun(AbstractShotgun abstr, Vector2 pos, Vector2 vel) : base(abstr) {
		// Make the body chunks
		bodyChunks = new BodyChunk[1];
		// One chunk of radius 5 and mass 0.3, with no chunk connections.
		bodyChunks[0] = new BodyChunk(this, 0, new Vector2(0f, 0f), 5f, 0.3f);
		bodyChunkConnections = new PhysicalObject.BodyChunkConnection[0];
		airFriction = 0.999f;
		gravity = 0.9f;
		bounce = 0.4f;
		surfaceFriction = 0.4f;
		collisionLayer = 1;
		waterFriction = 0.98f;
		buoyancy = 0.4f;
		firstChunk.loudness = 4f;

        if (infiniteAmmo) {
            // Only sets a large starting count; Shoot still subtracts from it.
            Abstr.Ammo = 9999;
        }
    }

	public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) {
		
	}

	public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) {
		sLeaser.sprites = new FSprite[1];

		sLeaser.sprites[0] = new FSprite("ShotgunAttached", true);
		sLeaser.sprites[0].anchorY = 0.5f;
		sLeaser.sprites[0].anchorX = 0.25f;
		sLeaser.sprites[0].scale = 1f;

		AddToContainer(sLeaser, rCam, null);
	}

	public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) {
		sLeaser.sprites[0].x = Mathf.Lerp(firstChunk.lastPos.x, firstChunk.pos.x, timeStacker) - camPos.x;
		sLeaser.sprites[0].y = Mathf.Lerp(firstChunk.lastPos.y, firstChunk.pos.y, timeStacker) - camPos.y;
		// Example: an aim angle of 45° gives rotation -45, so the sprite is mirrored vertically by
		// the check below.
		sLeaser.sprites[0].rotation = Custom.VecToDeg(aimDir) - 90;

		(sLeaser.sprites[0] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("Shotgun" + (hook == null ? "Attached" : "Dettached"));

		if (sLeaser.sprites[0].rotation < 0f) {
			sLeaser.sprites[0].scaleY = -1f;
		}
		else {
			sLeaser.sprites[0].scaleY = 1f;
		}

		if (slatedForDeletetion || rCam.room != room) {
			sLeaser.CleanSpritesAndRemove();
		}
	}

	public Vector2 firePos {
		get {
			// The muzzle point, 22 units ahead of the chunk along aimDir.
			return firstChunk.pos + aimDir * 22;
		}
	}

    /// <summary>
    /// Mouse aim with a player holder points from the holder's screen position (world position
    /// minus camera) to the mouse. Otherwise a player gives the direction of their stick, e.g. x 1,
    /// y 1 gives about (0.707, 0.707), and a scavenger gives its head direction. An unheld gun or
    /// another holder gives Vector2.one.
    /// </summary>
    public Vector2 AimDirection() {
        if (MouseAim && grabbedBy.Count > 0 && grabbedBy[0].grabber is Player) {
            Vector2 dir = new(Input.mousePosition.x, Input.mousePosition.y);
            return Custom.DirVec(grabbedBy[0].grabber.mainBodyChunk.pos - room.game.cameras[0].pos, dir);
        }
        if (grabbedBy.Count > 0) {

            Player player = grabbedBy[0].grabber as Player;
            Player.InputPackage input;
            if (player != null) {
                input = player.input[0];
                
                // Aim is frozen while throw, the fire input, is held or while there is no
                // directional input.
                if (input.thrw || (input.x == 0 && input.y == 0)) {
                    return aimDir;
                }

                return Custom.DirVec(grabbedBy[0].grabber.mainBodyChunk.pos, grabbedBy[0].grabber.mainBodyChunk.pos +
                                                        new Vector2(input.x, input.y));
            }

            Scavenger scav = grabbedBy[0].grabber as Scavenger;
            if (scav != null) {
                if (scav.grasps[0] != null && scav.grasps[0].grabbed == this) {
                    return scav.HeadLookDir;
                }
                return aimDir;
            }
        }

        return Vector2.one;
    }

    public override void Update(bool eu) {
		base.Update(eu);

		aimDir = AimDirection();

		// The light is created once and reused. From lastShotTime 0 to 6, its distance ahead goes
		// 72 to 144, its radius 120 to 0 and its alpha 1 to 0.
		if (lastShotTime <= 6) {
			if (light == null) {
				light = new LightSource(firePos, false, Color.white, this);
				room.AddObject(light);
			}

			light.setPos = firstChunk.pos + aimDir * (12 - (6 - lastShotTime)) * 12;

			light.setRad = (6 - lastShotTime) * 20;
			light.setAlpha = (6 - lastShotTime) / 6f;

		}

		// All three counters change every tick, held or not.
		lastShotTime++;

		tinitusCounter--;
		Counter--;

		if (Counter == 15) {
			room.PlaySound(SoundID.Snail_Warning_Click, firstChunk, false, 1.25f, 2f);
		}
		if (Counter == 5) {
			room.PlaySound(SoundID.Snail_Warning_Click, firstChunk, false, 1.25f, 0.75f);
		}

		// Checked every tick that fire is held; Shoot itself enforces the cooldown and ammo.
		if (ShouldShoot) {
			Shoot();
		}

		if (ShouldUseHook) {
			// The hook leaves at speed 100 along aim, with recoil 30 on both gun and holder;
			// ShouldUseHook requires hook to be null, so only one is out at a time.
			hook = new MeatHook(this, firePos, aimDir * 100);
			room.AddObject(hook);
			room.PlaySound(SoundID.King_Vulture_Tusk_Shoot, firstChunk);

			firstChunk.vel -= aimDir * 30;
			grabbedBy[0].grabber.mainBodyChunk.vel -= aimDir * 30;
		}
		else if (ShouldRetractHook) {
			hook.rope.segmentDst = Mathf.Max(0, hook.rope.segmentDst - 0.025f);
			hook.rope.rigidity = Mathf.Min(1, hook.rope.rigidity + 0.00625f);

		}
		// Release: clears every impale state and sets failedLaunch so the hook falls; the player
		// is lifted 10 units and given upward speed 12.
		if (ShouldDettachHook) {
			hook.impaledInAppendage = null;
			hook.impaledInChunk = null;
			hook.impaledInWall = false;
			hook.failedLaunch = true;

			(grabbedBy[0].grabber as Player).bodyChunks[0].vel.y = 12;
			(grabbedBy[0].grabber as Player).bodyChunks[1].vel.y = 12;

			(grabbedBy[0].grabber as Player).bodyChunks[0].pos.y += 10;
			(grabbedBy[0].grabber as Player).bodyChunks[1].pos.y += 10;

			room.PlaySound(SoundID.Slugcat_Normal_Jump, grabbedBy[0].grabber.mainBodyChunk);

			room.PlaySound(SoundID.King_Vulture_Tusk_Out_Of_Terrain, hook.pos);
		}

        // A hook alive over 60 ticks and within 50 units of the rope start is destroyed and its
        // rope removes itself. Clearing hook allows a new launch.
        if (hook != null && hook.timeAlive > 60 && Custom.DistLess(RealMeatHookfirePos, hook.pos, 50)) {
            room.PlaySound(SoundID.King_Vulture_Tusk_Reattach, firstChunk);
            hook.Destroy();
            hook = null;
        }

        if (grabbedBy.Count > 0 && grabbedBy[0].grabber is Player) {
			Player player = grabbedBy[0].grabber as Player;
			Player.InputPackage input = player.input[0];

			// Reload needs pickup held with no vertical input and the cooldown done. reloadCounter
			// rises once per tick for each grasp holding a bomb and resets when none is held. At
			// exactly 40 it adds 8 ammo and destroys the last bomb found.
			if (input.pckp) {
				if (Counter < 1 && input.y == 0) {
					bool hasBomb = false;
					ScavengerBomb bomb = null;

					for (int i = 0; i < player.grasps.Length; i++) {
						if (player.grasps[i] != null && player.grasps[i].grabbed is ScavengerBomb) {
							reloadCounter++;
							hasBomb = true;
							bomb = player.grasps[i].grabbed as ScavengerBomb;
						}
					}
					if (!hasBomb) {
						reloadCounter = 0;
					}

					if (reloadCounter == 40) {
						Abstr.Ammo += 8;

						room.PlaySound(SoundID.Gate_Clamp_Lock, firstChunk, false, 1f, 4f);
						(player.graphicsModule as PlayerGraphics).swallowing = 10;

						Debug.Log(Abstr.Ammo);

						if (bomb != null) {
							bomb.Destroy();
						}
					}
				}
            }
		}
    }

	public Vector2 RealMeatHookfirePos {
		get {
			// 8 units behind the muzzle and 5 units to one side; the side flips on the same sign
			// test as the sprite mirroring.
			return firePos + aimDir * -8 + Custom.PerpendicularVector(aimDir) * (Custom.VecToDeg(aimDir) - 90 < 0 ? 5 : -5);
		}
	}

	public bool ShouldShoot {
		get {
			// Fires on the left mouse button when MouseAimButton is set, otherwise on the player's
			// throw input.
			return grabbedBy.Count > 0 && grabbedBy[0].grabber is Player
				&& (MouseAimButton ? Input.GetKey(KeyCode.Mouse0) : (grabbedBy[0].grabber as Player).input[0].thrw);
		}
	}

	public bool ShouldUseHook {
		get {
			// Reads the hook key from the player's current binding directly through Unity Input,
			// not through the player's input package.
			return grabbedBy.Count > 0 && hook == null && grabbedBy[0].grabber is Player
				&& Input.GetKey( SuperShotgunMain.fireMeatHook.CurrentBinding((grabbedBy[0].grabber as Player).playerState.playerNumber));
		}
	}

	public bool ShouldRetractHook {
		get {
			return grabbedBy.Count > 0 && hook != null && grabbedBy[0].grabber is Player
				&& (grabbedBy[0].grabber as Player).input[0].pckp;
		}
	}

	public bool ShouldDettachHook {
		get {
			// Release needs a jump press this tick but not the previous one, both body halves off
			// the ground for more than 5 frames, and no beam or wall climbing.
			return grabbedBy.Count > 0 && hook != null && !hook.failedLaunch && hook.impaled && grabbedBy[0].grabber is Player
					&& (grabbedBy[0].grabber as Player).input[0].jmp && !(grabbedBy[0].grabber as Player).input[1].jmp
					&& (grabbedBy[0].grabber as Player).lowerBodyFramesOffGround > 5 && (grabbedBy[0].grabber as Player).upperBodyFramesOffGround > 5
					&& (grabbedBy[0].grabber as Player).bodyMode != Player.BodyModeIndex.ClimbingOnBeam
					&& (grabbedBy[0].grabber as Player).bodyMode != Player.BodyModeIndex.WallClimb;
		}
	}

    /// <summary>
    /// With tinnitus on, a shot while tinitusCounter is still positive adds 10 to the deafen
    /// length; otherwise the length resets to 60. The window is half that length, but at least 60.
    /// Example: the first shot gives 60 with window 60; a second shot gives 70 with window 60.
    /// </summary>
    public override void Shoot() {
        if (Counter < 1 && Abstr.Ammo > 0) {
            Abstr.Ammo -= 1;
            lastShotTime = 0;

            room.PlaySound(SoundID.Bomb_Explode, firstChunk);
            room.AddObject(new Explosion.ExplosionLight(firePos, 160, 0.7f, 3, Color.white));

            if (ShotgunTinitus) {
                if (tinitusCounter > 0) {
                    tinitusMax += 10;
                }
                else {
                    tinitusMax = 60;
                }
                tinitusCounter = tinitusMax / 2;
                grabbedBy[0].grabber.Deafen(tinitusMax);
                if (tinitusCounter < 60) {
                    tinitusCounter = 60;
                }
            }

            Counter = ShotgunReload;

            float spreadPerPellet;
            float angle;
            Vector2 dir;

            for (int i = 0; i < PelletNum; i++) {

                if (ShotgunRandom) {
                    angle = Custom.VecToDeg(aimDir) + UnityEngine.Random.Range(-ShotgunSpread, ShotgunSpread);
                }
                else {
                    // Evenly spaced pellets start at aim minus spread in steps of 2 × spread /
                    // PelletNum. Example: spread 10 with 4 pellets gives offsets -10, -5, 0 and 5.
                    spreadPerPellet = 2 * ShotgunSpread / PelletNum;

                    angle = Custom.VecToDeg(aimDir) - ShotgunSpread + (spreadPerPellet * i);
                }

                dir = Custom.DegToVec(angle);

                // Each pellet is a DinoLib.Bullet carrying ShotgunDamage, spawned at the muzzle
                // and linked to the holder's first chunk.
                room.AddObject(new DinoLib.Bullet(this, grabbedBy[0].grabber.firstChunk, room, firePos, dir, 750, ShotgunDamage, 35f, 50f, Color.white, 3, 0.1f, 1, 1f));

            }

            // Knockback pushes both the gun and the holder opposite to the aim.
            firstChunk.vel -= aimDir * ShotgunKnockback;
            grabbedBy[0].grabber.mainBodyChunk.vel -= aimDir * ShotgunKnockback;


            room.ScreenMovement(firePos, -aimDir * 30, 3);
        }
        else if (Abstr.Ammo == 0) {
            room.PlaySound(SoundID.Snail_Warning_Click, firstChunk, false, 1.25f, 2f);
        }
    }
}
