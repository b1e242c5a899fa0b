/*
 * A grappling hook fired from the shotgun, plus the simulated rope that joins them. Each tick the
 * hook does one of three things: it falls after a release, it flies and traces for terrain or
 * creature hits, or it follows the chunk or appendage it is stuck in. It then resets endPos to
 * five units behind its tip. The MRope is built in the hook constructor and adds itself to the
 * room. It solves a chain of segments pinned between the shotgun's RealMeatHookfirePos and endPos,
 * and while its measured length exceeds its rest length it calls Pull on the hook and pushes the
 * holder the opposite way. Shotgun reels in by shrinking the rope's segmentDst and releases the
 * hook by setting failedLaunch.
 */
using System.Collections.Generic;
using UnityEngine;
using RWCustom;
using static Room;

namespace Super_Shotgun;

/// <summary>
/// Moves by its own pos and vel fields rather than body chunks, so terrain and creatures affect it
/// only through the traces and impale offsets in Update.
/// </summary>
public class MeatHook : CosmeticSprite {
	
	public float airFriction;
	public float waterFriction;

	public float gravity;
	public float collisionLayer;
	public float mass;

	public Vector2 dir;
	public Vector2 lastDir;

	public bool impaledInWall;
	public BodyChunk impaledInChunk;
	public PhysicalObject.Appendage.Pos impaledInAppendage;
	/// <summary>
	/// While this is true, Update skips free flight and the hook is posed from its host each tick;
	/// Pull also routes its force by which of the three is set.
	/// </summary>
	public bool impaled => impaledInChunk != null || impaledInAppendage != null || impaledInWall;
	public Vector2 impaledInPos;
	public float impaledInRot;
	/// <summary>
	/// Offset and angles are stored relative to the host at impact, so each tick the hook can be
	/// re-posed as the host moves and rotates.
	/// </summary>
	public float impaledInDir;

	public Shotgun shotgun;
	public Vector2 endPos;
	public MRope rope;

    public int timeAlive;
	/// <summary>
	/// Set by Shotgun when the player jumps off; from then on the hook only falls and bounces out
	/// of solid tiles, and it draws with the wall sprite.
	/// </summary>
	public bool failedLaunch = false;

	public MeatHook(Shotgun shotgun, Vector2 pos, Vector2 vel) {
		this.shotgun = shotgun;

		airFriction = 0.998f;
		gravity = 1f;
		collisionLayer = 2;
		waterFriction = 0.98f;

        mass = 1f;
		this.pos = pos;
		this.vel = vel;
		this.dir = vel.normalized;
		this.lastDir = vel.normalized;
		lastPos = pos;
        // endPos is where the rope attaches, five units behind the tip along dir; it must be set
        // before the rope is built on the next lines, because MRope seeds its segments up to it.
        endPos = pos - dir * 5;

		rope = new MRope(shotgun.room, this, shotgun);
    }

    public override void Update(bool eu) {
        base.Update(eu);

		timeAlive++;

        // The previous direction is kept so DrawSprites can interpolate rotation between ticks.
        lastDir = dir;

        Vector2? hitPos;

        // Released hook: gravity and water or air drag, with no hit tests, so it cannot stick
        // again.
        if (failedLaunch) {
			dir = vel.normalized;

			vel.y -= gravity;
			if (room.PointSubmerged(pos)) {
				vel *= waterFriction;
			}
			else {
				vel *= airFriction;
			}

			// When the point ends up inside a solid tile, it is moved 11 units from the tile
			// middle toward air on each axis, and then its velocity is reversed.
			if (room.GetTile(pos).Terrain == Tile.TerrainType.Solid) {
				float shift = 11;

				if (room.GetTile(pos + new Vector2(0f, shift)).Terrain == Tile.TerrainType.Air 
					&& room.GetTile(pos + new Vector2(0f, -shift)).Terrain == Tile.TerrainType.Air) {

					if (Mathf.Abs(pos.y - room.MiddleOfTile(pos).y + shift) < Mathf.Abs(pos.y - room.MiddleOfTile(pos).y - shift)) {
						pos.y = room.MiddleOfTile(pos).y + shift;
					}
					else {
						pos.y = room.MiddleOfTile(pos).y - shift;
					}
				}
				else {
					if (room.GetTile(pos + new Vector2(0f, shift)).Terrain == Tile.TerrainType.Air) {
						pos.y = room.MiddleOfTile(pos).y + shift;
					}
					if (room.GetTile(pos + new Vector2(0f, -shift)).Terrain == Tile.TerrainType.Air) {
						pos.y = room.MiddleOfTile(pos).y - shift;
					}
				}

				// When both horizontal neighbours are air, the hook snaps to the side nearer its
				// current x. Example: middle x 50 and pos.x 53 give |53-61| = 8 < |53-39| = 14, so
				// x becomes 61. With only one air side, it snaps to that side.
				if (room.GetTile(pos + new Vector2(shift, 0f)).Terrain == Tile.TerrainType.Air 
					&& room.GetTile(pos + new Vector2(-shift, 0f)).Terrain == Tile.TerrainType.Air) {

					if (Mathf.Abs(pos.x - (room.MiddleOfTile(pos).x + shift)) < Mathf.Abs(pos.x - (room.MiddleOfTile(pos).x - shift))) {
						pos.x = room.MiddleOfTile(pos).x + shift;
					}
					else {
						pos.x = room.MiddleOfTile(pos).x - shift;
					}
				}
				else {
					if (room.GetTile(pos + new Vector2(shift, 0f)).Terrain == Tile.TerrainType.Air) {
						pos.x = room.MiddleOfTile(pos).x + shift;
					}
					if (room.GetTile(pos + new Vector2(-shift, 0f)).Terrain == Tile.TerrainType.Air) {
						pos.x = room.MiddleOfTile(pos).x - shift;
					}
				}


				// Bounce: velocity is reversed and halved, e.g. (4, -10) becomes (-2, 5).
				vel *= -0.5f;
			}
		}

		// Flying hook: same gravity and drag, then hit tests.
		if (!impaled && !failedLaunch) {
			dir = vel.normalized;

			vel.y -= gravity;
			if (room.PointSubmerged(pos)) {
				vel *= waterFriction;
			}
			else {
				vel *= airFriction;
			}

			// Hits are tested only at speed 9 or more, so a hook that has slowed keeps falling
			// without sticking; the launch speed set by Shotgun is 100.
			if (vel.magnitude >= 9) {

                // Terrain is tested first, along the segment travelled this tick. A wall hit pins
                // the hook at the contact point and skips the creature test.
                hitPos = SharedPhysics.ExactTerrainRayTracePos(room, lastPos, pos);

				if (hitPos != null) {
					impaledInWall = true;

					pos = (Vector2)hitPos;
					dir = vel.normalized;
					vel = Vector2.zero;
				}
				else {
					// The trace excludes the shotgun and receives pos by ref, so pos can be moved
					// by the call.
					SharedPhysics.CollisionResult projectileTrace = SharedPhysics.TraceProjectileAgainstBodyChunks(null, room, lastPos, ref pos, 3f, 1, shotgun, true);

					if (projectileTrace.hitSomething && projectileTrace.obj is Creature creature) {
						// Damage and the kill tag are applied only when a Player holds the
						// shotgun. Appendage hits get a tenth of the impulse: vel (20, 0) gives
						// (60, 0) on a chunk or (6, 0) on an appendage.
						Player player = shotgun.grabbedBy.Count > 0 ? shotgun.grabbedBy[0].grabber as Player : null;

						if (player != null) {
							creature.SetKillTag(player.abstractCreature);
							creature.Violence(player.mainBodyChunk, vel * 3 / (projectileTrace.onAppendagePos != null ? 10 : 1), projectileTrace.chunk,
												projectileTrace.onAppendagePos, Creature.DamageType.Stab, 1.5f, 5);
						}

						// The contact is stored in the host's frame: offset from the chunk centre
						// and the negated chunk angle, so adding the chunk's current angle later
						// cancels to zero at impact time.
						if (projectileTrace.chunk != null) {
							impaledInChunk = projectileTrace.chunk;
							impaledInPos = projectileTrace.collisionPoint - projectileTrace.chunk.pos;
							impaledInRot = -Custom.VecToDeg(projectileTrace.chunk.Rotation);
							impaledInDir = Custom.VecToDeg(dir) + impaledInRot;
						}
						else if (projectileTrace.onAppendagePos != null) {

							impaledInAppendage = projectileTrace.onAppendagePos;
							impaledInPos = projectileTrace.collisionPoint - projectileTrace.onAppendagePos.appendage.OnAppendagePosition(projectileTrace.onAppendagePos);
							impaledInRot = -Custom.VecToDeg(impaledInAppendage.appendage.OnAppendageDirection(projectileTrace.onAppendagePos));
							impaledInDir = Custom.VecToDeg(dir) + impaledInRot;
						}

						dir = vel.normalized;
						vel = Vector2.zero;

						room.PlaySound(SoundID.King_Vulture_Tusk_Impale_Creature, impaledInChunk);
					}
				}
			}
		}

		// Re-posing: the stored offset is rotated by the host's current angle plus impaledInRot.
		// Example: the chunk is at 90° on impact, so impaledInRot is -90; if the chunk later turns
		// to 120°, the offset and dir both turn by 30°.
		if (impaledInChunk != null) {
			pos = impaledInChunk.pos + Custom.rotateVectorDeg(impaledInPos, Custom.VecToDeg(impaledInChunk.Rotation) + impaledInRot);
			dir = Custom.DegToVec(impaledInDir + Custom.VecToDeg(impaledInChunk.Rotation));
		}
		else if (impaledInAppendage != null) {
			pos = impaledInAppendage.appendage.OnAppendagePosition(impaledInAppendage) + Custom.rotateVectorDeg(impaledInPos, 
								Custom.VecToDeg(impaledInAppendage.appendage.OnAppendageDirection(impaledInAppendage)) + impaledInRot);
			dir = Custom.DegToVec(impaledInDir + Custom.VecToDeg(impaledInAppendage.appendage.OnAppendageDirection(impaledInAppendage)));
		}

		// Recomputed after every branch, so the rope always attaches to the final pose of this
		// tick.
		endPos = pos - dir * 5f;
    }

    /// <summary>
    /// Applies rope tension from MRope. A chunk host gets a turning push and a linear push, an
    /// appendage host gets it through its owner, and a free or released hook moves and turns
    /// itself.
    /// </summary>
    public void Pull(Vector2 force) {
		if (impaledInChunk != null) {
			float forcedeg = Custom.VecToDeg(force);

			Vector2 shotgunPos = endPos - impaledInChunk.pos;

			float shotgundeg = Custom.VecToDeg(shotgunPos);

			// Turning term: the unit lever direction from chunk to endPos, scaled by sin of the
			// angle between lever and force times |force|. A force at right angles to the lever
			// gives its full size; a force along the lever gives zero.
			Vector2 torque = Custom.DegToVec(shotgundeg) * Mathf.Sin((shotgundeg - forcedeg) * Mathf.Deg2Rad) * force.magnitude;
			if (impaledInChunk.rotationChunk != null) {
				
				// The turning push is applied to the rotation chunk as both velocity and position,
				// divided by lever length and twice the owner's total mass.
				impaledInChunk.rotationChunk.vel += torque / shotgunPos.magnitude / impaledInChunk.rotationChunk.owner.TotalMass / 2;
				impaledInChunk.rotationChunk.pos += torque / shotgunPos.magnitude / impaledInChunk.rotationChunk.owner.TotalMass / 2;
			}

			// Velocity is added only while the chunk is under speed 30, then capped at 30.
			// Example: mass 0.5 and force (10, 0) add (10, 0). The position nudge below applies
			// regardless.
			if (impaledInChunk.vel.magnitude < 30) {
				impaledInChunk.vel += force / impaledInChunk.mass / 2;

				if (impaledInChunk.vel.magnitude > 30) {
					impaledInChunk.vel = impaledInChunk.vel.normalized * 30;
				}
			}

			impaledInChunk.pos += force / impaledInChunk.mass / 2;
		}
		else if (impaledInAppendage != null) {
			(impaledInAppendage.appendage.owner as PhysicalObject.IHaveAppendages).ApplyForceOnAppendage(impaledInAppendage, force / impaledInAppendage.appendage.owner.TotalMass);
		}
		else if (!impaled || failedLaunch) {
			// A hook stuck only in a wall reaches none of these branches, so the rope acts as a
			// fixed anchor and only the holder is pulled.
			float forcedeg = Custom.VecToDeg(force);

			Vector2 shotgunPos = endPos - pos;

			float shotgundeg = Custom.VecToDeg(shotgunPos);

			// The scalar turn is in degrees per unit of lever length. Example: |force| 10 at right
			// angles to the 5-unit lever (endPos is 5 behind pos) turns dir by 10 / 5 = 2°.
			float torque = Mathf.Sin((shotgundeg - forcedeg) * Mathf.Deg2Rad) * force.magnitude;
			// Half the force goes into velocity only below speed 30, with no cap; half always goes
			// into position.
			if (vel.magnitude < 30) {
				vel += force / 2;
			}
			pos += force / 2;

			dir = Custom.DegToVec(Custom.VecToDeg(dir) + torque / shotgunPos.magnitude);
		}
	}

	public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) {
		sLeaser.sprites = new FSprite[1];

		// The element set here is replaced every frame in DrawSprites.
		sLeaser.sprites[0] = new FSprite("Futile_White", true);
		sLeaser.sprites[0].scale = 1;

		AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Background"));
	}

	public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) {
		sLeaser.sprites[0].x = Mathf.Lerp(lastPos.x, pos.x, timeStacker) - camPos.x;
		sLeaser.sprites[0].y = Mathf.Lerp(lastPos.y, pos.y, timeStacker) - camPos.y;
		// Position and angle are interpolated between ticks. The element is then picked by state:
		// the wall sprite for wall-stuck or released hooks, the creature sprite for other impales,
		// and the flying sprite otherwise.
		sLeaser.sprites[0].rotation = Mathf.Lerp(Custom.VecToDeg(lastDir), Custom.VecToDeg(dir), timeStacker) - 90;

		(sLeaser.sprites[0] as FFacetElementNode).element = Futile.atlasManager.GetElementWithName("MeatHook" + (impaledInWall || failedLaunch ? "Wall" : impaled ? "Creature" : "Flying"));
	}

    /// <summary>
    /// Rope of 275 Verlet segments relaxed 150 times per tick with both ends pinned. A separate
    /// game Rope over the same endpoints gives the measured length used for tension.
    /// </summary>
    public class MRope : CosmeticSprite {
        public MeatHook meathook;
        public Shotgun shotgun;

        public List<Segment> segments;
        public Rope realRope;
        /// <summary>
        /// Rest length is segmentDst × segmentAmount, 2 × 275 = 550 at first; reeling in lowers
        /// segmentDst.
        /// </summary>
        int segmentAmount = 275;
        public float segmentDst = 2;

        float gravity = 1.7f;
        /// <summary>
        /// The fraction of each pair's length error removed per pass, split between both segments;
        /// it also scales the pull force.
        /// </summary>
        public float rigidity = 0.875f;
        int itterations = 150;

        public MRope(Room room, MeatHook meathook, Shotgun shotgun) {
            // Added to the room here, so the rope updates on its own alongside the hook.
            room.AddObject(this);

            this.meathook = meathook;
            this.shotgun = shotgun;
            realRope = new Rope(room, shotgun.RealMeatHookfirePos, meathook.endPos, 2);

            segments = new List<Segment>();
            for (int i = 0; i < segmentAmount; ++i) {
                // Segments are seeded evenly on the straight line from muzzle to hook. The last
                // one sits at 274/275 of the way and is pinned to endPos on the first update.
                segments.Add(new Segment(Vector2.Lerp(shotgun.RealMeatHookfirePos, meathook.endPos, (float)i / segmentAmount)));
            }
        }

        public override void Update(bool eu) {
            base.Update(eu);

            // The rope removes itself once its hook is marked for deletion, e.g. when Shotgun
            // destroys the returned hook.
            if (meathook.slatedForDeletetion) {
                Destroy();
                return;
            }

            Vector2 start = shotgun.RealMeatHookfirePos;
            Vector2 end = meathook.endPos;
            // Positions before this tick are kept so that velocity can be derived from the net
            // movement after the constraints.
            Vector2[] lastPositions = new Vector2[segmentAmount];

            for (int i = 0; i < segmentAmount; i++) {
                lastPositions[i] = segments[i].pos;
                segments[i].vel.y -= gravity;
                segments[i].pos += segments[i].vel;
            }

            // Each pass re-pins both ends and moves every adjacent pair toward distance
            // segmentDst. Example: a pair 4 apart with segmentDst 2 and rigidity 0.875 gets
            // (4-2)×0.875/2 = 0.875 per side, leaving 2.25.
            for (int n = 0; n < itterations; n++) {
                segments[0].pos = start;
                segments[segmentAmount - 1].pos = end;

                for (int i = 1; i < segmentAmount; i++) {
                    Vector2 delta = segments[i].pos - segments[i - 1].pos;
                    Vector2 correction = delta.normalized * (delta.magnitude - segmentDst) * rigidity / 2;
                    segments[i - 1].pos += correction;
                    segments[i].pos -= correction;
                }
            }
            // Pinned again after the last pass, so the ends never drift from the muzzle and the
            // hook.
            segments[0].pos = start;
            segments[segmentAmount - 1].pos = end;

            // Velocity is the whole displacement this tick, constraint corrections included, which
            // carries swinging into the next tick.
            for (int i = 0; i < segmentAmount; i++) {
                segments[i].vel = segments[i].pos - lastPositions[i];
            }

            realRope.Update(start, end);

            // A slack rope (stretch 0 or less) pulls nothing. Example: totalLength 600 against a
            // rest length of 550 gives stretch 50 and a force of 50 × 0.875 / 10 = 4.375.
            float stretch = realRope.totalLength - segmentDst * segmentAmount;
            if (stretch > 0) {
                // The force points from hook toward muzzle: the hook is pulled toward the gun, and
                // the holder's main chunk gets the opposite velocity change, toward the hook.
                Vector2 force = Custom.DirVec(end, start) * stretch * rigidity / 10;
                meathook.Pull(force);

                if (shotgun.grabbedBy.Count > 0) {
                    shotgun.grabbedBy[0].grabber.mainBodyChunk.vel -= force;
                }
            }
        }

        public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) {
            sLeaser.sprites = new FSprite[1];

            // segmentAmount + 1 quads of four vertices each: one per segment plus a final one
            // reaching endPos.
            sLeaser.sprites[0] = TriangleMesh.MakeLongMesh(segmentAmount + 1, false, false);

            AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Background"));
        }

        public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) {
            sLeaser.sprites[0].color = palette.blackColor;
        }

        public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) {
            // Each quad spans from the previous point to the current segment, 1 unit to each side.
            // The first quad starts at the muzzle.
            Vector2 lp = shotgun.RealMeatHookfirePos;
            float width = 1;
            for (int i = 0; i < segmentAmount; i++) {
                Vector2 p = segments[i].pos;
                Vector2 dir = (lp - p).normalized;
                Vector2 perp = Custom.PerpendicularVector(dir);
                (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4, lp - perp * width - camPos);
                (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 1, lp + perp * width - camPos);
                (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 2, p - perp * width - camPos);
                (sLeaser.sprites[0] as TriangleMesh).MoveVertice(i * 4 + 3, p + perp * width - camPos);



                lp = p;
            }

            // The closing quad runs from the last segment to the hook's attachment point.
            Vector2 pos = meathook.endPos;
            Vector2 direction = (lp - pos).normalized;
            Vector2 perpendicular = Custom.PerpendicularVector(direction);
            (sLeaser.sprites[0] as TriangleMesh).MoveVertice(segmentAmount * 4, lp - perpendicular * width - camPos);
            (sLeaser.sprites[0] as TriangleMesh).MoveVertice(segmentAmount * 4 + 1, lp + perpendicular * width - camPos);
            (sLeaser.sprites[0] as TriangleMesh).MoveVertice(segmentAmount * 4 + 2, pos - perpendicular * width - camPos);
            (sLeaser.sprites[0] as TriangleMesh).MoveVertice(segmentAmount * 4 + 3, pos + perpendicular * width - camPos);




            // Sprites are dropped when the rope is deleted or the camera is in another room.
            if (slatedForDeletetion || rCam.room != room) {
                sLeaser.CleanSpritesAndRemove();
            }
        }

        /// <summary>
        /// Plain point for the solver; vel starts at zero.
        /// </summary>
        public class Segment {
            public Vector2 pos;
            public Vector2 vel;
            public Segment(Vector2 pos) {
                this.pos = pos;
            }
        }

        public override void Destroy() {
            base.Destroy();
        }
    }
}
