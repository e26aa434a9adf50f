/*
 * Lays out a skill's name, bonus level and multi-line description inside a box based on the fixed
 * width textWidth. The name and level share one row, each taking half the width, and the
 * description sits below at full width. Each time the description is set, the rounded background
 * is rebuilt so its height follows the text. Level is formatted through the localization manager,
 * and only when its value changes. The IFastAccess region exposes fields and properties by token
 * in the same scheme as the other HUD controls.
 */
using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls {
    public class HUDSkillDetail : Control, IFastAccess {
        /// <summary>
        /// Read only by the constructor to fill tf_name, so assigning a new skill later does not
        /// change the name shown.
        /// </summary>
        public SkillData Skill { get; set; }

        /// <summary>
        /// Setting the text also rebuilds the background. No background exists until this setter
        /// has run at least once.
        /// </summary>
        public string SkillDescription {
            get {
                return tf_description.Text;
            }
            set {
                tf_description.Text = value;
                RefreshBackground();
            }
        }

        public int Level {
            get {
                return level;
            }
            set {
                // level starts at -1, so the constructor's first assignment of 1 always formats
                // the text. Setting the same value again skips the localization call.
                if (level != value) {
                    level = value;
                    tf_level.Text = LocalizationManager.ParseStringID(
                        "menu.champions_skills_bonuslevel_abbr",
                        level
                    );
                }
            }
        }

        /// <summary>
        /// The name and level each take textWidth * 0.5 = 400, the description takes 800, and the
        /// background is textWidth + 20 = 820 wide.
        /// </summary>
        private float textWidth = 800f;
        private int level = -1;

        private TextBase tf_name;
        private TextBase tf_level;
        private TextBase tf_description;
        private Sprite mc_background;


        public HUDSkillDetail(SkillData skill) {
            Skill = skill;

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 10;
            tf_name.Y = 20;
            tf_name.FontName = "Roboto-Bold";
            tf_name.FontSize = 26;
            tf_name.TextColor = 0xFFDD76u;
            tf_name.Width = textWidth * 0.5f;
            tf_name.Align = TextFormatAlign.LEFT;
            tf_name.UseDefaultShadow = false;
            tf_name.IsUpperCase = true;
            // With no LocId, the raw SkillID is shown as plain text. If Skill is null, both
            // null-conditional reads give null, so the text is set to null. Otherwise the
            // localization key is used.
            if (string.IsNullOrEmpty(Skill?.LocId)) {
                tf_name.Text = Skill?.SkillID;
            } else {
                tf_name.StringID = Skill.LocId;
            }
            AddChild(tf_name);

            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            // Placed just after the name column, at 10 + 400 = 410. Being right-aligned in 400
            // units, its text ends at 810.
            tf_level.X = 10 + textWidth * 0.5f;
            tf_level.Y = 20;
            tf_level.FontName = "Roboto";
            tf_level.FontSize = 26;
            tf_level.TextColor = 0xEAECF6u;
            tf_level.Width = textWidth * 0.5f;
            tf_level.Align = TextFormatAlign.RIGHT;
            tf_level.UseDefaultShadow = false;
            // Assigned before tf_level is added as a child, so the level text is formatted before
            // tf_level is placed in the display list.
            Level = 1;
            AddChild(tf_level);

            tf_description = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.X = 10;
            tf_description.Y = 50f;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 26;
            tf_description.TextColor = 0xEAECF6u;
            tf_description.Width = textWidth;
            tf_description.Align = TextFormatAlign.LEFT;
            tf_description.VAlign = TextFormatVAlign.CENTER;
            tf_description.UseDefaultShadow = false;
            tf_description.AntiSpillType = AntiSpillType.NORMAL;
            tf_description.Multiline = true;
            AddChild(tf_description);
        }


        /// <summary>
        /// Removes any previous background sprite and draws a fresh one. The new sprite is inserted
        /// at child index 0 so it stays behind all the text. Its height is tf_description.Y + 10 +
        /// TextHeight, so a TextHeight of 60 gives 50 + 10 + 60 = 120.
        /// </summary>
        private void RefreshBackground() {
            if (mc_background != null) {
                RemoveChild(mc_background);
            }

            mc_background = new Sprite();
            mc_background.Name = "mc_background";
            // Translucent black fill with a 2-unit white outline and corner size 15.
            mc_background.Graphics.BeginFill(Color32.FromARGB(0x66000000));
            mc_background.Graphics.LineStyle(Color32.COLOR_FFFFFF, 2.0f);
            mc_background.Graphics.DrawRoundRect(0f, 0f, textWidth + 20, tf_description.Y + 10 + tf_description.TextHeight, 15);
            mc_background.Graphics.EndFill();
            AddChildAt(mc_background, 0);
        }


        #region IFastAccess implementation

        /// <summary>
        /// The parameter named level hides the field, which is why the field is written as
        /// this.level. Tokens 1 to 6 write fields directly, so token 2 changes the number without
        /// updating tf_level. Token 8 goes through SkillDescription and rebuilds the background,
        /// and token 9 goes through Level and reformats the text.
        /// </summary>
        void IFastAccess.SetFastValue (int token, int level, object value) { if (level > 0) { base.SetFastValue (token, level - 1, value); return; } switch (token) { case 1: textWidth = (System.Single) value; break; case 2: this.level = (System.Int32) value; break; case 3: tf_name = (TextBase) value; break; case 4: tf_level = (TextBase) value; break; case 5: tf_description = (TextBase) value; break; case 6: mc_background = (Sprite) value;break; case 7: this.Skill = (SkillData) value; break; case 8: this.SkillDescription = (System.String) value; break; case 9: this.Level = (System.Int32) value; break;default: throw new FastAccessException (token); }}
        object IFastAccess.GetFastValue (int token, int level) { if (level > 0) { return base.GetFastValue (token, level - 1); }switch (token) { case 1: return textWidth; case 2: return this.level; case 3: return tf_name; case 4: return tf_level; case 5: return tf_description; case 6: return mc_background; case 7: return Skill; case 8: return SkillDescription; case 9: return Level; default: throw new FastAccessException (token); } }
        /// <summary>
        /// Same lookup and level packing as in HUDDragZone, with nine entries here; unknown keys go
        /// up to Control.InitFastMap with level + 1.
        /// </summary>
        protected new static int InitFastMap (FastTokenKey fastTokenKey, int level) { if (__FastAccessMap == null) { lock (typeof(HUDSkillDetail)) { if (__FastAccessMap == null) { __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(9) { { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "textWidth"), 1 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "level"), 2 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "tf_name"), 3 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "tf_level"), 4 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "tf_description"), 5 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "mc_background"), 6 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "Skill"), 7 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "SkillDescription"), 8 }, { new FastTokenKey ("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "Level"), 9 }};}}} int token; if (!__FastAccessMap.TryGetValue (fastTokenKey, out token)) {return Control.InitFastMap (fastTokenKey, level + 1);} else {return token | (level << 24);}}
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion
    }
}
