/*
 * Each frame the base sprite update moves the bullet by vel; the bullet then checks the segment
 * from lastPos to pos, first against terrain and then against body chunks, but only up to any wall
 * point. A creature that is not the shooter's owner takes the damage and stun and ends the bullet.
 * Otherwise a wall or used-up range ends it. It is drawn as one sprite between its last and
 * current positions.
 */
using UnityEngine;
using RWCustom;

namespace DinoLib;

// A shot that flies straight at its speed until it meets a wall, a creature or the end of its range.
public class Bullet : CosmeticSprite {
	public PhysicalObject weapon;
	public BodyChunk shooter;

	public Vector2 dir;
	public float range;
	public float damage;
	public float speed;
	public float stun;
	public Color color;
	public float rad;
	public float knockback;
	public int collisionLayer;
	public float thickness;

	public float distanceTravelled;

	public Bullet(PhysicalObject weapon, BodyChunk shooter, Room room, Vector2 pos, Vector2 dir, float range, float damage, float speed, float stun,
					Color color, float rad, float knockback, int collisionLayer, float thickness) {
		this.weapon = weapon;
		this.shooter = shooter;
		this.room = room;
		this.pos = pos;
		lastPos = pos;
		// Normalizing makes vel exactly speed long, which matches the speed added to
		// distanceTravelled each frame; dir (3,4) at speed 20 gives vel (12,16).
		this.dir = dir.normalized;
		this.range = range;
		this.damage = damage;
		this.speed = speed;
		this.stun = stun;
		this.color = color;
		this.rad = rad;
		this.knockback = knockback;
		this.collisionLayer = collisionLayer;
		this.thickness = thickness;

		vel = this.dir * speed;
	}

	public override void Update(bool eu) {
		base.Update(eu);

		// Range is counted per update, not measured: with speed 30 and range 100 the totals are
		// 30, 60, 90 and 120, so the fourth update ends it unless something is hit first.
		distanceTravelled += speed;

		Vector2? wallPos = SharedPhysics.ExactTerrainRayTracePos(room, lastPos, pos);
		// The body-chunk trace stops at the wall point, so a creature behind a wall crossed in the
		// same step isn't hit.
		Vector2 endPos = wallPos ?? pos;

		SharedPhysics.CollisionResult hit = SharedPhysics.TraceProjectileAgainstBodyChunks(null, room, lastPos, ref endPos, rad, collisionLayer, weapon, true);

		if (hit.obj is Creature creature && creature != shooter.owner) {
			pos = endPos;

			// The kill tag is set only when the shooter's chunk belongs to a creature.
			if (shooter.owner is Creature shooterCreature) {
				creature.SetKillTag(shooterCreature.abstractCreature);
			}
			creature.Violence(shooter, dir * knockback, hit.chunk, hit.onAppendagePos, Creature.DamageType.Stab, damage, stun);

			Destroy();
		}
		else if (wallPos != null || distanceTravelled >= range) {
			pos = endPos;
			Destroy();
		}
	}

	public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) {
		sLeaser.sprites = new FSprite[1];

		sLeaser.sprites[0] = new FSprite("Futile_White", true);
		sLeaser.sprites[0].color = color;
		sLeaser.sprites[0].anchorY = 0f;
		sLeaser.sprites[0].scaleX = thickness;

		AddToContainer(sLeaser, rCam, rCam.ReturnFContainer("Items"));
	}

	public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) {
		sLeaser.sprites[0].x = Mathf.Lerp(lastPos.x, pos.x, timeStacker) - camPos.x;
		sLeaser.sprites[0].y = Mathf.Lerp(lastPos.y, pos.y, timeStacker) - camPos.y;
		sLeaser.sprites[0].rotation = Custom.VecToDeg(-dir);
		// The sprite's length grows with speed: speed 40 gives scaleY 20.
		sLeaser.sprites[0].scaleY = speed / 2f;

		base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
	}
}
