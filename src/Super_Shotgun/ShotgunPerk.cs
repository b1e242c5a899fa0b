/*
 * Registers an Expedition perk that is unlocked by default. Its OnStart override builds one
 * AbstractShotgun at the given position and adds it to the room's abstract room.
 */
using Expedition;
using ExpeditionEnhanced;
using Modding.Expedition;
using UnityEngine;
using static AbstractPhysicalObject;
namespace Super_Shotgun
{
    class ShotgunPerk : EECustomPerk
    {
        public override string ID => "unl-SuperShotgun";
        public override string DisplayName => "Super Shotgun";
        public override string Description => "Rip and tear, untill it is done";
        public override string ManualDescription => "Start the expedition with a shotgun";
        public override string SpriteName => "icon_SuperShotgun";
        public override Color Color => Color.red;
        public override bool UnlockedByDefault => true;
        public override CustomPerkType PerkType => CustomPerkType.OnStart;
        public override int StartObjectCount => 1;
        public override AbstractObjectType StartItem => AbstractObjectType.ScavengerBomb;
        public override void OnStart(Room room, WorldCoordinate position)
        {
            // GetNewID gives the shotgun its own entity ID. This method only adds the shotgun to
            // the abstract room and does not realize it.
            AbstractShotgun shotgun = new AbstractShotgun(room.world, position, room.game.GetNewID());
            room.abstractRoom.AddEntity(shotgun);
        }
    }
}
