/*
 * Base for held guns: subclasses supply firing, sprite setup, drawing and coloring, while the base
 * adds every sprite to a room container.
 */
using UnityEngine;

namespace DinoLib;

// A carryable, drawable item that shoots from its aim.
public abstract class Gun : PlayerCarryableItem, IDrawable {
	public Vector2 aimDir;

	/// <summary>
	/// Null if the abstract object is not an AbstractGun, since the as cast fails quietly.
	/// </summary>
	public AbstractGun Abstr => abstractPhysicalObject as AbstractGun;

	public Gun(AbstractGun abstr) : base(abstr) {
	}

	public abstract void Shoot();

	public abstract void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);

	public abstract void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);

	public abstract void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);

	public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContatiner) {
		// Falls back to the camera's Items container when none is passed.
		newContatiner ??= rCam.ReturnFContainer("Items");

		foreach (FSprite sprite in sLeaser.sprites) {
			newContatiner.AddChild(sprite);
		}
	}
}
