/*
 * Acts as the plugin entry point: it registers the shotgun fisob and hooks four game methods. At
 * mods init it creates the Remix options and registers them under the plugin GUID. After mods
 * init, and again before each RainWorldGame is constructed, it copies the option values into
 * Shotgun's static fields, so menu changes apply when the next game is built. Post-init also loads
 * the sprite atlas and registers the Expedition perk only if expeditionenhanced is active. The
 * Realize hook swaps unrealized objects of the shotgun type for AbstractShotgun.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using Expedition;
using BepInEx;
using UnityEngine;
using Modding.Expedition;
using RWCustom;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using HUD;
using BepInEx.Bootstrap;
using ImprovedInput;
using static AbstractPhysicalObject;

#pragma warning disable CS0618

namespace Super_Shotgun
{
    [BepInDependency("fisobs", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("expeditionenhanced", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("Dino.DinoLib", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("improved-input-config", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInPlugin(GUID, Name, Version)]
    public class SuperShotgunMain : BaseUnityPlugin
    {
        public const string GUID = "Dino.SuperShotgun";
        public const string Name = "Super Shotgun";
        public const string Version = "1.0.0";
        /// <summary>
        /// This static keybind is registered when the class is initialized, with C on keyboard and
        /// joystick button 13 on gamepad as its defaults.
        /// </summary>
        public static readonly PlayerKeybind fireMeatHook
          = PlayerKeybind.Register(
              "SuperShotgun:Fire",
              "Super Shotgun",
              "Fire MeatHook",
              KeyCode.C, // Keyboard
              KeyCode.Joystick1Button13); // Gamepad
        /// <summary>
        /// ReadSettings dereferences this field, so ModsInitHook must have set it before
        /// PostModsInit or a game constructor runs.
        /// </summary>
        public ShotgunRemixMenu Options;
        public void OnEnable()
        {
            Fisobs.Core.Content.Register(new ShotgunFisob());
            On.RainWorld.OnModsInit += ModsInitHook;
            On.RainWorldGame.ctor += RainWorldGameHook;
            On.RainWorld.PostModsInit += PostModsInitHook;
            On.AbstractPhysicalObject.Realize += RealizeHook;
        }
        private void RealizeHook(On.AbstractPhysicalObject.orig_Realize orig, AbstractPhysicalObject self)
        {
            // The original Realize runs first. Only when it leaves realizedObject null, for a
            // shotgun-typed object that is not already an AbstractShotgun, is the object replaced.
            orig(self);
            if (self.realizedObject == null && self.type == ShotgunFisob.SuperShotgun && !(self is AbstractShotgun))
            {
                // The replacement keeps the old ID and position and starts with 5 ammo.
                AbstractShotgun shotgun = new AbstractShotgun(self.world, self.pos, self.ID);
                shotgun.Ammo = 5;
                // The old entity is removed, then the new one is added and realized directly,
                // because this Realize call produced no object.
                self.Room.RemoveEntity(self);
                self.Room.AddEntity(shotgun);
                shotgun.RealizeInRoom();
            }
        }
        private void ModsInitHook(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            // The null check keeps one options instance even if OnModsInit runs more than once. It
            // is registered with MachineConnector before orig runs.
            if (Options == null) Options = new ShotgunRemixMenu();
            MachineConnector.SetRegisteredOI(GUID, Options);
            orig(self);
        }
        /// <summary>
        /// Shotgun reads these static copies rather than the configurables, so they only change
        /// when this method runs.
        /// </summary>
        private void ReadSettings()
        {
            Shotgun.ShotgunRandom = Options.ShotgunRandom.Value;
            Shotgun.ShotgunSpread = Options.ShotgunSpread.Value;
            Shotgun.ShotgunKnockback = Options.ShotgunKnockback.Value;
            Shotgun.PelletNum = Options.PelletNum.Value;
            Shotgun.ShotgunDamage = Options.ShotgunDamage.Value;
            Shotgun.ShotgunTinitus = Options.ShotgunTinitus.Value;
            Shotgun.ShotgunReload = Options.ShotgunReload.Value;
            Shotgun.MouseAim = Options.MouseAim.Value;
            Shotgun.MouseAimButton = Options.MouseAimButton.Value;
            Shotgun.infiniteAmmo = Options.infiniteAmmo.Value;
        }
        private void RainWorldGameHook(On.RainWorldGame.orig_ctor orig, RainWorldGame self, ProcessManager manager)
        {
            // The settings are read before orig, so the game being constructed sees the current
            // menu values.
            ReadSettings();
            orig(self, manager);
        }

        private void PostModsInitHook(On.RainWorld.orig_PostModsInit orig, RainWorld self)
        {
            // This read fills Shotgun's statics before any game exists. Only after orig are the
            // atlas loaded and the perk registered.
            ReadSettings();
            orig(self);
            Futile.atlasManager.LoadAtlas("Atlases/SuperShotgun");
            // ModSupport runs only when the expeditionenhanced id is in the active mods, matching
            // its soft dependency above.
            foreach (ModManager.Mod mod in ModManager.ActiveMods)
            {
                if (mod.id == "expeditionenhanced")
                {
                    ModSupport();
                }
            }
        }
        #region Mod Support
        private void ModSupport()
        {
            CustomPerks.Register(new ShotgunPerk());
        }
        #endregion
    }
    public class EnumExt_Shotgun : ExtEnum<AbstractObjectType>
    {
        public EnumExt_Shotgun() : base(null) { }
        /// <summary>
        /// Passing true registers MeatHook as a new AbstractObjectType value when this class's
        /// static fields initialize.
        /// </summary>
        public static readonly AbstractObjectType MeatHook = new AbstractObjectType(nameof(MeatHook), true);
    }
}
