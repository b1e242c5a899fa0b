/*
 * Defines the mod's Remix options page. The constructor binds ten saved configurables, each with a
 * key and a default, and Initialize builds one "Options" tab whose checkboxes and text boxes edit
 * those configurables. Nothing here acts on the values: SuperShotgunMain copies each one's Value
 * into Shotgun's static fields.
 */
using Menu.Remix.MixedUI;
using Expedition;
using Menu;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Color = UnityEngine.Color;

#pragma warning disable CS0618

namespace Super_Shotgun
{
    public class ShotgunRemixMenu : OptionInterface
    {
        /// <summary>
        /// These are readonly and assigned only in the constructor, so the same instances back both
        /// the menu controls and SuperShotgunMain.ReadSettings.
        /// </summary>
        public readonly Configurable<bool> ShotgunRandom;
        public readonly Configurable<float> ShotgunSpread;
        public readonly Configurable<float> ShotgunKnockback;
        public readonly Configurable<int> PelletNum;
        public readonly Configurable<float> ShotgunDamage;
        public readonly Configurable<bool> ShotgunTinitus;
        public readonly Configurable<int> ShotgunReload;
        public readonly Configurable<bool> MouseAim;
        public readonly Configurable<bool> MouseAimButton;
        public readonly Configurable<bool> infiniteAmmo;
        /// <summary>
        /// Filled in Initialize, not in the constructor, so it stays null until the menu is built.
        /// </summary>
        private UIelement[] UIOptions;
        public ShotgunRemixMenu()
        {
            // The string keys, not the field names, identify each setting in the saved config.
            // Changing a key makes it a separate setting that starts from its default.
            ShotgunRandom = this.config.Bind("IsShotgunRandom", false);
            // The spread is measured in degrees, per the menu text.
            ShotgunSpread = this.config.Bind("ShotgunSpread", 7f);
            ShotgunKnockback = this.config.Bind("ShotgunKnockback", 30f);
            PelletNum = this.config.Bind("ShotgunPelletNumber", 30);
            ShotgunDamage = this.config.Bind("ShotgunDamage", 0.2f);
            ShotgunTinitus = this.config.Bind("ShotgunTinitus", true);
            // The reload time is counted in frames. At the 30 frames per second stated in the menu
            // text, the default of 50 is about 1.67 seconds.
            ShotgunReload = this.config.Bind("ShotgunReload", 50);
            MouseAim = this.config.Bind("ShotgunMouseAim", false);
            // This checkbox is a separate setting from MouseAim, and its menu text asks whether
            // the left mouse button fires.
            MouseAimButton = this.config.Bind("ShotgunMouseButton", false);
            infiniteAmmo = this.config.Bind("ShotgunInfiniteAmmo", false);
        }

        public override void Initialize()
        {
            // The page has a single tab, so all the controls share one screen.
            OpTab opTab = new OpTab(this, "Options");
            Tabs = new OpTab[]
            {
                opTab
            };
            // The rows step down by 30 on y, from 450 to 210. MouseAimButton shares row 240 with
            // MouseAim but sits at x 40, so it appears beside it.
            UIOptions = new UIelement[]
            {
                new OpLabel(10f, 550f, "General Options", true),
                new OpLabel(new Vector2(10f, 480f), new Vector2(100f, 25f), "Shotgun Stats", FLabelAlignment.Left, false, null),
                new OpCheckBox(ShotgunRandom, new Vector2(10f, 450f))
                {
                    description = "Is The shotgun's Spread random?"
                },
                new OpTextBox(ShotgunSpread, new Vector2(10f, 420f), 50f)
                {
                    description = "How many degrees of spread does the shotgun have?"
                },
                new OpTextBox(ShotgunKnockback, new Vector2(10f, 390f), 50f)
                {
                    description = "How much recoil does slugcat experience?"
                },
                new OpTextBox(PelletNum, new Vector2(10f, 360f), 50f)
                {
                    description = "How many pellets does the shotgun fire?"
                },
                new OpTextBox(ShotgunDamage, new Vector2(10f, 330f), 50f)
                {
                    description = "How much damage should each pellet do?"
                },
                new OpCheckBox(ShotgunTinitus, new Vector2(10f, 300f))
                {
                    description = "Does the shotgun give slugcat terrible ear issues?"
                },
                new OpTextBox(ShotgunReload, new Vector2(10f, 270f), 50f)
                {
                    description = "How many frames does it take for the shotgun to reload(1 second = 30 frames)?"
                },
                new OpCheckBox(MouseAim, new Vector2(10f, 240f))
                {
                    description = "Does the shotgun use the mouse to aim?"
                },
                new OpCheckBox(MouseAimButton, new Vector2(40f, 240f))
                {
                    description = "Does the shotgun use the left mouse button to shoot?"
                },
                new OpCheckBox(infiniteAmmo, new Vector2(10f, 210f))
                {
                    description = "Does the shotgun have infinite ammo?"
                },
            };
            // Nothing appears on the tab until the array is added here.
            opTab.AddItems(UIOptions);
        }
    }
}
