/*
 * A single row in a guild search list. The constructor lays out a background, a hidden selection
 * frame, text fields and two battle rating widgets at fixed coordinates with preset contents.
 * RefreshDisplay then overwrites those contents from the Clan held in Data, so callers set Data
 * first and call RefreshDisplay afterwards. The row either shows the guild's own battle rating or
 * a group of minimum join requirements, never both.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls {
    class SearchGuildItem : Sprite {
        private AssetBase mc_background;
        private AssetBase mc_selected;
        private TextBase tf_alias;
        private TextBase tf_guildName;
        private TextBase tf_guildLevel;
        private BattleRating mc_guildBattleRating;
        private TextBase tf_memberNumber;
        
        /// <summary>
        /// Groups the minimum battle rating label, its rating widget and the minimum level text, so
        /// all three can be hidden at once and share its X offset of 200.
        /// </summary>
        private Sprite mc_minReqierement;
        private BattleRating mc_minBattleRating;
        private TextBase tf_minBr;
        private TextBase tf_minLvl;

        public Rectangle BoundsRect { get; private set; }

        public Clan Data { get; set; }
        /// <summary>
        /// Keeps no separate flag: selection is exactly the visibility of the selected frame
        /// overlay, which starts hidden.
        /// </summary>
        public bool IsSelected { get { return this.mc_selected.Visible; } set { this.mc_selected.Visible = value; } }

        public SearchGuildItem() {
            mc_background = new AssetBase(Assets.menuGuild.guild_join_frame);
            mc_background.Name = "mc_background";
            this.AddChild(mc_background);
            
            mc_selected = new AssetBase(Assets.menuGuild.guild_join_frame_selected);
            mc_selected.Name = "mc_selected";
            mc_selected.X = -35f;
            mc_selected.Y = -25f;
            mc_selected.Visible = false;
            this.AddChild(mc_selected);
            
            tf_alias = new TextBase();
            tf_alias.Name = "tf_alias";
            tf_alias.X = 3f;
            tf_alias.Y = 60f;
            tf_alias.FontName = "BebasNeue";
            tf_alias.FontSize = 70;
            tf_alias.TextColor = 0xCEA7FFu;
            tf_alias.Width = 130;
            tf_alias.Text = "AAA";
            this.AddChild(tf_alias);
            
            tf_guildName = new TextBase();
            tf_guildName.Name = "tf_guildName";
            tf_guildName.X = 155f;
            tf_guildName.Y = 46f;
            tf_guildName.FontName = "BebasNeue";
            tf_guildName.FontSize = 55;
            tf_guildName.TextColor = 0xEAECF6u;
            tf_guildName.Align = TextFormatAlign.Left;
            tf_guildName.Width = 280;
            tf_guildName.Text = "!GUILD NAME";
            this.AddChild(tf_guildName);
            
            tf_guildLevel = new TextBase();
            tf_guildLevel.Name = "tf_guildLevel";
            tf_guildLevel.X = 155f;
            tf_guildLevel.Y = 90f;
            tf_guildLevel.FontName = "Roboto";
            tf_guildLevel.FontSize = 33;
            tf_guildLevel.TextColor = 0xA1BFFEu;
            tf_guildLevel.Width = 280;
            // For Arabic the level text aligns right, otherwise left; the same test is repeated
            // for the requirement fields below.
            tf_guildLevel.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
            tf_guildLevel.Text = "!Level 35";
            this.AddChild(tf_guildLevel);
            
            mc_minReqierement = new Sprite();
            mc_minReqierement.Name = "mc_minReqierement";
            mc_minReqierement.X = 200f;
            this.AddChild(mc_minReqierement);
            
            tf_minBr = new TextBase();
            tf_minBr.Name = "tf_minBr";
            tf_minBr.X = 250f;
            tf_minBr.Y = 57f;
            tf_minBr.FontName = "Roboto";
            tf_minBr.FontSize = 33;
            tf_minBr.TextColor = 0xA1BFFEu;
            tf_minBr.Width = 280;
            tf_minBr.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
            tf_minBr.StringID = "guild.join_guild_req_text";
            mc_minReqierement.AddChild(tf_minBr);
            
            mc_minBattleRating = new BattleRating();
            mc_minBattleRating.Name = "mc_minBattleRating";
            // Placed 25 units after the end of the requirement label, measured once here; that
            // label's text comes from a string ID and is never reassigned, so this X stays fixed.
            mc_minBattleRating.X = tf_minBr.X + tf_minBr.TextWidth + 25f;
            mc_minBattleRating.Y = 20f;
            mc_minBattleRating.BattleRatingAmount = 300;
            mc_minReqierement.AddChild(mc_minBattleRating);
            
            tf_minLvl = new TextBase();
            tf_minLvl.Name = "tf_minLvl";
            tf_minLvl.X = 155f;
            tf_minLvl.Y = 57f;
            tf_minLvl.FontName = "Roboto";
            tf_minLvl.FontSize = 33;
            tf_minLvl.TextColor = 0xA1BFFEu;
            tf_minLvl.Width = 280;
            tf_minLvl.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
            tf_minLvl.StringID = "Req: Level 10";
            mc_minReqierement.AddChild(tf_minLvl);
            
            tf_memberNumber = new TextBase();
            tf_memberNumber.Name = "tf_memberNumber";
            tf_memberNumber.X = 1030f;
            tf_memberNumber.Y = 60f;
            tf_memberNumber.FontName = "BebasNeue";
            tf_memberNumber.FontSize = 50;
            tf_memberNumber.TextColor = 0xA1BFFEu;
            tf_memberNumber.Width = 405;
            // Mirrors the other fields: the member count aligns right by default and left for
            // Arabic.
            tf_memberNumber.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Left : TextFormatAlign.Right;
            tf_memberNumber.Text = "!MEMBERS: 3/50";
            this.AddChild(tf_memberNumber);
            
            mc_guildBattleRating = new BattleRating();
            mc_guildBattleRating.Name = "mc_guildBattleRating";
            mc_guildBattleRating.X = 460f;
            mc_guildBattleRating.Y = 20f;
            mc_guildBattleRating.BattleRatingAmount = 500;
            this.AddChild(mc_guildBattleRating);
            
            // One fixed 1480x127 rectangle serves as both hit area and reported bounds, so
            // children drawn outside it, such as the overlay at -35,-25, do not change the row's
            // size.
            BoundsRect = this.HitRect = new Rectangle(0, 0, 1480, 127);
        }

        /// <summary>
        /// Returns the fixed rectangle instead of measuring children, keeping list layout
        /// independent of text lengths.
        /// </summary>
        public override Rectangle UpdateLocalBounds() {
            return this.BoundsRect;
        }

        public void RefreshDisplay(){
            // Without Data the row keeps whatever it showed before.
            if (this.Data == null) return;

            this.tf_guildName.Text = LocalizationManager.ApplyFontAsLengthEncode(Data.Name);

            object min_battle_rating;
            // A missing key, null, an empty string or "0" all count as having no battle rating
            // requirement.
            Data.CustomProperties.TryGetValue("_min_battle_rating", out min_battle_rating);
            if (min_battle_rating == null || min_battle_rating.ToString() == "" || min_battle_rating.ToString() == "0") {
                mc_minBattleRating.BattleRatingAmount = 0;
            } else {
                try {
                    // Values that cannot be converted, such as a non-numeric string or one outside
                    // the int range, throw and fall back to 0 in the catch; "450" becomes 450.
                    mc_minBattleRating.BattleRatingAmount = Convert.ToInt32(min_battle_rating);
                } catch {
                    mc_minBattleRating.BattleRatingAmount = 0;
                }
            }
            // The label and rating are shown together only for a positive amount, so a negative
            // converted value also hides them.
            mc_minBattleRating.Visible = tf_minBr.Visible = mc_minBattleRating.BattleRatingAmount > 0;
            
            object guildMinLvl;
            Data.CustomProperties.TryGetValue("_min_level", out guildMinLvl);
            // "0" and "00" mean no level requirement; any other value, for example "10", is passed
            // through as text without numeric checking.
            if (guildMinLvl == null || guildMinLvl.ToString() == "" || guildMinLvl.ToString() == "0" || guildMinLvl.ToString() == "00") {
                tf_minLvl.Text = "";
            } else {
                tf_minLvl.Text = LocalizationManager.FromStringID("guild.joing_guild_min_text") + " " + LocalizationManager.ParseStringID("menu.common_playerlevel", guildMinLvl.ToString());
            }
            // The level text follows the rating widget with a 25 unit gap when it is shown;
            // otherwise it moves to 250, where the hidden rating label starts.
            tf_minLvl.X = (mc_minBattleRating.Visible) ? mc_minBattleRating.X + mc_minBattleRating.Width + 25f : 250f;
            
            // The group is visible if either requirement exists; the guild rating is then hidden
            // because the two occupy overlapping space.
            mc_minReqierement.Visible = tf_minLvl.Text != "" || mc_minBattleRating.BattleRatingAmount > 0;
            mc_guildBattleRating.Visible = !mc_minReqierement.Visible;
            
            tf_memberNumber.Text = LocalizationManager.ParseStringID("guild.member_amount", this.Data.MemberCount, this.Data.MemberLimit);
            tf_guildLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", this.Data.GetClanLevel());
            // Updated even when hidden, so it is correct whenever requirements later disappear and
            // it becomes visible again.
            mc_guildBattleRating.BattleRatingAmount = this.Data.GetClanBattleRating();
            
            // The alias gets the same font encoding as the guild name.
            tf_alias.Text = LocalizationManager.ApplyFontAsLengthEncode(Data.GetClanAlias());
        }
    }
}
