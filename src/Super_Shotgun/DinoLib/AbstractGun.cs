/*
 * An abstract world object with one extra field, Ammo, holding a gun's shot count.
 */
namespace DinoLib;

public class AbstractGun : AbstractPhysicalObject {
	public int Ammo;

	public AbstractGun(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID) : base(world, type, realizedObject, pos, ID) {
	}
}
