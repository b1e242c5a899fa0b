/*
 * Saveable abstract form of the shotgun: Realize builds a Shotgun at its tile's middle if none
 * exists, and ToString saves the ammo count as custom data.
 */
using Fisobs.Core;
using UnityEngine;

namespace Super_Shotgun;

public class AbstractShotgun : DinoLib.AbstractGun {
	public AbstractShotgun(World world, WorldCoordinate pos, EntityID ID) : base(world, ShotgunFisob.SuperShotgun, null, pos, ID) {
    }

    public override void Realize() {
		base.Realize();
		if (realizedObject == null) realizedObject = new Shotgun(this, Room.realizedRoom.MiddleOfTile(pos.Tile), Vector2.zero);
	}

	public override string ToString() => this.SaveToString(Ammo.ToString());
}
