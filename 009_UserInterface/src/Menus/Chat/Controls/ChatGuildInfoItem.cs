/*
 * Builds one chat row that advertises a guild: an alias badge on a banner frame, the guild name
 * with a "looking for members" note, a battle rating, and a level and member-count line. The
 * constructor creates and places each child once with fixed coordinates. RefreshData then fills
 * them from a PublicClanInfo and moves the level line so it follows the rating's drawn width.
 */
using Game;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.Chat.Controls
{
    internal class ChatGuildInfoItem : Ixtarex.Engine.UI.Flash.Display.Sprite
    {
        private TextBase tf_guildName;

        private AssetBase mc_guildAliasBg;

        private TextBase tf_guildAlias;

        private BattleRating mc_guildBattleRating;

        private TextBase tf_levelAndMember;

        public ChatMessageVO ItemVO
        {
            get;
            set;
        }

        public ChatGuildInfoItem()
        {
            this.tf_guildName = new TextBase();
            this.tf_guildName.Name = "tf_guildName";
            this.tf_guildName.X = 112f;
            this.tf_guildName.Y = 25f;
            this.tf_guildName.FontName = "BebasNeue";
            this.tf_guildName.FontSize = 50;
            this.tf_guildName.TextColor = 15396086u;
            // The alignment is read once, here, so it follows the interface language at
            // construction time: right for Modern Standard Arabic, left for every other language.
            this.tf_guildName.Align = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right : Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left);
            this.tf_guildName.Width = 1000f;
            this.tf_guildName.Text = "";
            this.AddChild(this.tf_guildName);
            // The banner is added before the alias text, so the alias is drawn on top of it. Its
            // negative offsets let it reach past the row's origin to frame the badge area.
            this.mc_guildAliasBg = new AssetBase(UserInterface.Assets.menuGuild.guild_home_frame_banner);
            this.mc_guildAliasBg.Name = "mc_guildAliasBg";
            this.mc_guildAliasBg.Width = 168f;
            this.mc_guildAliasBg.Height = 168f;
            this.mc_guildAliasBg.X = -38f;
            this.mc_guildAliasBg.Y = -30f;
            this.AddChild(this.mc_guildAliasBg);
            this.tf_guildAlias = new TextBase();
            this.tf_guildAlias.Name = "tf_guildAlias";
            this.tf_guildAlias.X = -58f;
            this.tf_guildAlias.Y = 50f;
            this.tf_guildAlias.FontName = "BebasNeue";
            this.tf_guildAlias.FontSize = 50;
            this.tf_guildAlias.TextColor = 13543423u;
            this.tf_guildAlias.Width = 205f;
            this.tf_guildAlias.Text = "";
            this.AddChild(this.tf_guildAlias);
            this.mc_guildBattleRating = new BattleRating();
            this.mc_guildBattleRating.Name = "mc_guildBattleRating";
            this.mc_guildBattleRating.ScaleX = 0.6f;
            this.mc_guildBattleRating.ScaleY = 0.6f;
            this.mc_guildBattleRating.X = 115f;
            this.mc_guildBattleRating.Y = 52f;
            // The rating shows zero until RefreshData supplies the guild's value.
            this.mc_guildBattleRating.BattleRatingAmount = 0;
            this.AddChild(this.mc_guildBattleRating);
            this.tf_levelAndMember = new TextBase();
            this.tf_levelAndMember.Name = "tf_levelAndMember";
            // This X value only holds until the first RefreshData, which recomputes it from the
            // rating's bounds.
            this.tf_levelAndMember.X = 290f;
            this.tf_levelAndMember.Y = 78f;
            this.tf_levelAndMember.FontName = "BebasNeue";
            this.tf_levelAndMember.FontSize = 50;
            this.tf_levelAndMember.TextColor = 10600446u;
            this.tf_levelAndMember.Width = 1000f;
            this.tf_levelAndMember.Filters = TextColors.BasicShadow;
            this.tf_levelAndMember.Align = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right : Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left);
            this.tf_levelAndMember.Text = "";
            this.AddChild(this.tf_levelAndMember);
        }

        public void RefreshData(PublicClanInfo clanInfo)
        {
            this.tf_guildAlias.Text = LocalizationManager.ApplyFontAsLengthEncode(clanInfo.Alias);
            // Inline markup draws the localized suffix at size 30 after the size-50 name. Only the
            // guild-supplied name goes through ApplyFontAsLengthEncode, not the localized string.
            this.tf_guildName.Text = string.Format("{0} <Font size='30'>{1}</font>", LocalizationManager.ApplyFontAsLengthEncode(clanInfo.Name), LocalizationManager.FromStringID("guild.chat_looking_for_members"));
            // The level string and the count/limit string are joined with two spaces, with
            // MemberCount and MemberLimit passed in that order, for example 12 then 30.
            this.tf_levelAndMember.Text = string.Format("{0}  {1}", LocalizationManager.ParseStringID("menu.common_playerlevel", clanInfo.Level), LocalizationManager.ParseStringID("guild.member_amount", clanInfo.MemberCount, clanInfo.MemberLimit));
            this.mc_guildBattleRating.BattleRatingAmount = clanInfo.BattleRating;
            // The bounds are read after the new amount is set, so the text follows the rating's
            // current width. If the rating's right edge is at 300, the text starts at 275,
            // overlapping it by 25.
            this.tf_levelAndMember.X = this.mc_guildBattleRating.GetBounds(this).Right - 25f;
        }
    }
}
