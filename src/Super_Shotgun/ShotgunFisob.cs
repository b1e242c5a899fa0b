/*
 * Registers the shotgun with Fisobs: the object type, a sandbox unlock, parsing of saved data into
 * an AbstractShotgun, and item rules for players and scavengers.
 */
using Fisobs.Creatures;
using Fisobs.Properties;
using Fisobs.Sandbox;
using Fisobs.Core;
using MoreSlugcats;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using Fisobs.Items;

namespace Super_Shotgun;

// Class to create the custom fisobs of the shotgun

sealed class ShotgunFisob : Fisob
{
    public static readonly AbstractPhysicalObject.AbstractObjectType SuperShotgun = new("SuperShotgun", true);
    public static readonly MultiplayerUnlocks.SandboxUnlockID SuperShotgunUnlock = new("SuperShotgunUnlock", true);

    

    /// <summary>
    /// A single instance is returned for every shotgun.
    /// </summary>
    private static readonly ShotgunProperties properties = new();

    public ShotgunFisob() : base(SuperShotgun) {
        SandboxPerformanceCost = new(0.35f, 0f);

        // The unlock is registered with the scavenger bomb unlock as its parent.
        RegisterUnlock(SuperShotgunUnlock, MultiplayerUnlocks.SandboxUnlockID.ScavengerBomb);
    }

    /// <summary>
    /// Custom data is the ammo count written by AbstractShotgun.ToString. Empty or unparsable data
    /// gives 5, e.g. "12" gives 12 and "abc" gives 5, and sandbox spawns always get 5.
    /// </summary>
    public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock unlock) {

        string text = entitySaveData.CustomData;
        if (string.IsNullOrEmpty(text)) {
            text = "5";
        }

        AbstractShotgun abstr = new(world, entitySaveData.Pos, entitySaveData.ID) { Ammo = int.TryParse(text, out int num) ? num : 5};

        if (unlock != null) {
            abstr.Ammo = 5;
        }

        return abstr;
    }

    public override ItemProperties Properties(PhysicalObject forObject) => properties;

}

sealed class ShotgunProperties : ItemProperties {
    public override void Throwable(Player player, ref bool throwable) {
        // Never throwable.
        throwable = false;
    }
    public override void ScavCollectScore(Scavenger scavenger, ref int score) {
        score = 8;
    }
    public override void ScavWeaponPickupScore(Scavenger scav, ref int score) {
        score = 10;
    }
    public override void ScavWeaponUseScore(Scavenger scav, ref int score) {
        score = 10;
    }
    public override void Grabability(Player player, ref Player.ObjectGrabability grabability) {
        // One-handed, but no second item can be grabbed while any grasp already holds a Shotgun.
        grabability = Player.ObjectGrabability.OneHand;

        for (int i = 0; i < player.grasps.Length; i++) {
            if (player.grasps[i] != null && player.grasps[i].grabbed is Shotgun) {
                grabability = Player.ObjectGrabability.CantGrab;
            }
        }
    }
}
