/*
 * Draws one leaderboard row for either a player or a guild. The constructor creates and positions
 * all child display objects once. RefreshDisplay then reads ItemVO together with IsGuild and
 * IsCoop to pick frame art by rank, fill the texts, choose which children are visible and load the
 * portrait. IsPlayer has no storage of its own; it is the visibility of the highlight frame. The
 * IFastAccess members map the row's fields and properties to integer tokens through a lazily built
 * static table, read and write them by token, and hand tokens tagged for a higher level to Sprite.
 */
using UserInterface.Assets;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Leaderboards.Controls
{
  /// <summary>
  /// Implements IFastAccess so that its members can be reached by integer token rather than by
  /// name; GetFastAccessToken shows how a token is packed.
  /// </summary>
  public class RankItem : Sprite, IFastAccess
  {
    private AssetBase mc_background;
    private AssetBase mc_selectedBackground;
    private Sprite mc_portraitBg;
    private ImageLoaderBase mc_portrait;
    private TextBase tf_userName;
    private TextBase tf_userLevel;
    private TextBase tf_rank;
    private TextBase tf_score;
    private BattleRating mc_battleRating;
    private TextBase tf_alias;
    private TextBase tf_members;
    /// <summary>
    /// Shown only for guild rows outside co-op mode, and exposed read-only through RateIcon.
    /// </summary>
    private BitmapBase mc_guildRankBaseIcon;
    /// <summary>
    /// Name-to-token table shared by every RankItem; it stays null until the first
    /// GetFastAccessToken call fills it.
    /// </summary>
    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    public bool IsGuild { get; set; }

    public bool IsCoop { get; set; }

    public RankVO ItemVO { get; set; }

    /// <summary>
    /// Holds the fixed 1288 by 127 rectangle set in the constructor; UpdateLocalBounds returns it,
    /// so the row reports this size whatever its children measure.
    /// </summary>
    public Rectangle BoundsRect { get; private set; }

    /// <summary>
    /// The value lives only in the highlight frame's visibility, so setting it shows or hides that
    /// frame at once, and RefreshDisplay leaves it unchanged.
    /// </summary>
    public bool IsPlayer
    {
      get
      {
        return this.mc_selectedBackground.Visible;
      }
      set
      {
        this.mc_selectedBackground.Visible = value;
      }
    }

    public BitmapBase RateIcon
    {
      get
      {
        return this.mc_guildRankBaseIcon;
      }
    }

    public RankItem()
    {
      this.mc_background = new AssetBase(menuLeaderboards.leaderboard_frame_normal);
      this.mc_background.Name = "mc_background";
      this.AddChild(mc_background);
      this.mc_selectedBackground = new AssetBase(menuLeaderboards.leaderboard_frame_normal_selected);
      this.mc_selectedBackground.Name = "mc_selectedBackground";
      // Added after the normal frame, so it draws over that frame when visible; the negative
      // offset places it up and to the left of the row origin.
      this.mc_selectedBackground.X = -35f;
      this.mc_selectedBackground.Y = -24f;
      this.mc_selectedBackground.Visible = false;
      this.AddChild(mc_selectedBackground);
      // The backdrop is 115 by 106 at (125, 11), which leaves a 3-pixel border on every side of
      // the 109 by 100 portrait loader at (128, 14).
      this.mc_portraitBg = Draw.DrawRectangle(0.0f, 0.0f, 115f, 106f, 5597864U, null);
      this.mc_portraitBg.Name = "mc_portraitBg";
      this.mc_portraitBg.X = 125f;
      this.mc_portraitBg.Y = 11f;
      this.AddChild(mc_portraitBg);
      this.mc_portrait = new ImageLoaderBase(109f, 100f);
      this.mc_portrait.Name = "mc_portrait";
      this.mc_portrait.X = 128f;
      this.mc_portrait.Y = 14f;
      this.mc_portrait.Graphics.Clear();
      this.AddChild(mc_portrait);
      this.tf_alias = new TextBase();
      this.tf_alias.Name = "tf_alias";
      this.tf_alias.X = 110f;
      this.tf_alias.Y = 60f;
      this.tf_alias.Width = 150f;
      this.tf_alias.FontName = "BebasNeue";
      this.tf_alias.FontSize = 60;
      this.tf_alias.TextColor = 13543423U;
      this.tf_alias.UseDefaultShadow = false;
      this.tf_alias.Align = TextFormatAlign.Center;
      this.tf_alias.IsUpperCase = true;
      // The alias starts hidden; RefreshDisplay shows it only for guild rows.
      this.tf_alias.Visible = false;
      this.AddChild(tf_alias);
      this.tf_members = new TextBase();
      this.tf_members.Name = "tf_members";
      this.tf_members.X = 560f;
      this.tf_members.Y = 60f;
      this.tf_members.Width = 400f;
      this.tf_members.FontName = "Roboto";
      this.tf_members.FontSize = 30;
      this.tf_members.TextColor = 10600446U;
      this.tf_members.UseDefaultShadow = false;
      this.tf_members.IsUpperCase = false;
      this.tf_members.Align = TextFormatAlign.Left;
      this.AddChild(tf_members);
      this.mc_guildRankBaseIcon = new BitmapBase(menuGuild.guild_ranking_icon_BR);
      this.mc_guildRankBaseIcon.Name = "mc_battleRatingIcon";
      this.mc_guildRankBaseIcon.X = 980f;
      this.mc_guildRankBaseIcon.Y = 15f;
      this.AddChild(mc_guildRankBaseIcon);
      this.tf_rank = new TextBase();
      this.tf_rank.Name = "tf_rank";
      this.tf_rank.X = 0.0f;
      this.tf_rank.Y = 71f;
      this.tf_rank.Width = 125f;
      this.tf_rank.FontName = "BebasNeue";
      this.tf_rank.FontSize = 80;
      this.tf_rank.TextColor = 15396086U;
      this.tf_rank.Filters = TextColors.BasicShadow;
      this.tf_rank.IsUpperCase = false;
      this.tf_rank.Align = TextFormatAlign.Center;
      this.AddChild(tf_rank);
      this.tf_userName = new TextBase();
      this.tf_userName.Name = "tf_userName";
      this.tf_userName.X = 290f;
      // Name and level sit on either side of the frame's vertical middle: for a frame height h,
      // the name goes at h/2 − 20 and the level at h/2 + 23.
      this.tf_userName.Y = this.mc_background.Height * 0.5f - 20f;
      this.tf_userName.Width = 250f;
      this.tf_userName.FontName = "BebasNeue";
      this.tf_userName.FontSize = 50;
      this.tf_userName.TextColor = 15396086U;
      this.tf_userName.UseDefaultShadow = false;
      this.tf_userName.IsUpperCase = true;
      this.tf_userName.Align = TextFormatAlign.Left;
      this.AddChild(tf_userName);
      this.tf_userLevel = new TextBase();
      this.tf_userLevel.Name = "tf_userLevel";
      this.tf_userLevel.X = 290f;
      this.tf_userLevel.Y = this.mc_background.Height * 0.5f + 23f;
      this.tf_userLevel.Width = 600f;
      this.tf_userLevel.FontName = "BebasNeue";
      this.tf_userLevel.FontSize = 30;
      this.tf_userLevel.TextColor = 10600446U;
      this.tf_userLevel.UseDefaultShadow = false;
      this.tf_userLevel.IsUpperCase = false;
      // Alignment is decided once, from the language active at construction: right for Modern
      // Standard Arabic, left otherwise; RefreshDisplay never revisits it.
      this.tf_userLevel.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
      this.AddChild(tf_userLevel);
      this.mc_battleRating = new BattleRating();
      this.mc_battleRating.Name = "mc_battleRating";
      // Scaled to three quarters of its size and placed at x 560, the same column as tf_members,
      // which takes its place on guild rows.
      this.mc_battleRating.ScaleX = this.mc_battleRating.ScaleY = 0.75f;
      this.mc_battleRating.X = 560f;
      this.mc_battleRating.Y = 13f;
      this.AddChild(mc_battleRating);
      this.tf_score = new TextBase();
      this.tf_score.Name = "tf_score";
      this.tf_score.X = 1070f;
      this.tf_score.Y = 54f;
      this.tf_score.Width = 200f;
      this.tf_score.FontName = "BebasNeue";
      this.tf_score.FontSize = 80;
      this.tf_score.UseDefaultShadow = false;
      this.tf_score.IsUpperCase = false;
      this.tf_score.Align = TextFormatAlign.Center;
      this.AddChild(tf_score);
      // The hit area is only the normal frame's bounds in this row's own coordinates, so the
      // offset highlight frame does not enlarge it.
      this.HitRect = this.mc_background.GetBounds(this);
      this.BoundsRect = new Rectangle(0.0f, 0.0f, 1288f, 127f);
    }

    /// <summary>
    /// Rebuilds the row from ItemVO, IsGuild and IsCoop, so set those before calling. All visual
    /// changes happen synchronously before the portrait load is awaited. Because the method is
    /// async void, callers cannot await it or tell when the image has finished. Calling it again
    /// before a load ends starts another Load on the same loader.
    /// </summary>
    public async void RefreshDisplay()
    {
      // When ItemVO is null nothing is reset, so the row keeps whatever it showed before.
      if (this.ItemVO == null)
        return;
      // Ranks 1, 2 and 3 get gold, silver and bronze frames plus a glow on the score. Any other
      // value, including 0 or a negative, gets the plain frame and the plain score style. The
      // highlight image depends only on IsGuild.
      switch (this.ItemVO.Rank)
      {
        case 1:
          this.mc_background.Img = this.IsGuild ? menuGuild.guild_ranking_frame_gold : menuLeaderboards.leaderboard_frame_gold;
          this.mc_selectedBackground.Img = this.IsGuild ? menuGuild.guild_ranking_frame_selected : menuLeaderboards.leaderboard_frame_normal_selected;
          this.tf_score.TextColor = 15396086U;
          this.tf_score.Filters = new Filter[1]{ new GlowFilter(Ixtarex.Engine.Color32.FromARGB(1722385450U), 28f, 24f, 2f, false) };
          break;
        case 2:
          this.mc_background.Img = this.IsGuild ? menuGuild.guild_ranking_frame_silver : menuLeaderboards.leaderboard_frame_silver;
          this.mc_selectedBackground.Img = this.IsGuild ? menuGuild.guild_ranking_frame_selected : menuLeaderboards.leaderboard_frame_normal_selected;
          this.tf_score.TextColor = 15396086U;
          this.tf_score.Filters = new Filter[1]{ new GlowFilter(Ixtarex.Engine.Color32.FromARGB(1719895948U), 28f, 24f, 2f, false) };
          break;
        case 3:
          this.mc_background.Img = this.IsGuild ? menuGuild.guild_ranking_frame_bronze : menuLeaderboards.leaderboard_frame_bronze;
          this.mc_selectedBackground.Img = this.IsGuild ? menuGuild.guild_ranking_frame_selected : menuLeaderboards.leaderboard_frame_normal_selected;
          this.tf_score.TextColor = 15396086U;
          this.tf_score.Filters = new Filter[1]{ new GlowFilter(Ixtarex.Engine.Color32.FromARGB(1722831415U), 28f, 24f, 2f, false) };
          break;
        default:
          this.mc_background.Img = this.IsGuild ? menuGuild.guild_ranking_frame : menuLeaderboards.leaderboard_frame_normal;
          this.mc_selectedBackground.Img = this.IsGuild ? menuGuild.guild_ranking_frame_selected : menuLeaderboards.leaderboard_frame_normal_selected;
          this.tf_score.TextColor = 10600446U;
          this.tf_score.Filters = TextColors.BasicShadow;
          break;
      }
      this.tf_userName.Text = LocalizationManager.ApplyFontAsLengthEncode(this.ItemVO.Name);
      // Alignment follows the encoded name: right if the result of ApplyFontAsLengthEncode
      // contains "ArabicRegular", left otherwise.
      this.tf_userName.Align = !this.tf_userName.Text.Contains("ArabicRegular") ? TextFormatAlign.Left : TextFormatAlign.Right;
      this.tf_userLevel.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + ItemVO.Level;
      this.mc_battleRating.BattleRatingAmount = this.ItemVO.BattleRating;
      this.tf_rank.Text = this.ItemVO.Rank.ToString();
      // When DisplayScore is false the score text is emptied rather than hidden, so the filter
      // chosen above stays set.
      this.tf_score.Text = !this.ItemVO.DisplayScore ? "" : this.ItemVO.Score.ToString();
      // Guild rows show the alias, the member count and, outside co-op, the rank icon. Player rows
      // show the portrait, its backdrop and the battle rating. Every one of these flags is set on
      // each call, so changing IsGuild and refreshing swaps the layout.
      this.mc_portrait.Visible = this.mc_battleRating.Visible = !this.IsGuild;
      this.tf_members.Visible = this.IsGuild;
      this.mc_guildRankBaseIcon.Visible = this.IsGuild && !this.IsCoop;
      this.mc_portraitBg.Visible = !this.IsGuild;
      this.tf_alias.Visible = this.IsGuild;
      if (this.IsGuild)
      {
        this.tf_alias.Text = LocalizationManager.ApplyFontAsLengthEncode(this.ItemVO.Alias);
        // Fills the localized "guild.member_amount" template with the member count and the fixed
        // string "30".
        this.tf_members.Text = LocalizationManager.ParseStringID("guild.member_amount", this.ItemVO.Members.ToString(), "30");
      }
      else if (string.IsNullOrEmpty(this.ItemVO.Portrait))
      {
        // A null or empty Portrait falls back to FakePortrait; guild rows load no image at all.
        await this.mc_portrait.Load(this.ItemVO.FakePortrait);
      }
      else
      {
        await this.mc_portrait.Load(this.ItemVO.Portrait);
      }
    }

    /// <summary>
    /// Skips any bounds computation and returns the stored rectangle as is.
    /// </summary>
    public override Rectangle UpdateLocalBounds()
    {
      return this.BoundsRect;
    }

    /// <summary>
    /// Writes a member by token. A nonzero level means the token belongs further up the hierarchy,
    /// so it is forwarded with the level reduced by one. At level 0, tokens 1 to 17 assign the
    /// matching field or property, and the cast throws if value has the wrong type.
    /// </summary>
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      if (level != 0)
      {
        this.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
      }
      else
      {
        switch (token)
        {
          // RateIcon has no setter, so its token is accepted and ignored.
          case 18:
            break;
          case 1:
            this.mc_background = (AssetBase) value;
            break;
          case 2:
            this.mc_selectedBackground = (AssetBase) value;
            break;
          case 3:
            this.mc_portraitBg = (Sprite) value;
            break;
          case 4:
            this.mc_portrait = (ImageLoaderBase) value;
            break;
          case 5:
            this.tf_userName = (TextBase) value;
            break;
          case 6:
            this.tf_userLevel = (TextBase) value;
            break;
          case 7:
            this.tf_rank = (TextBase) value;
            break;
          case 8:
            this.tf_score = (TextBase) value;
            break;
          case 9:
            this.mc_battleRating = (BattleRating) value;
            break;
          case 10:
            this.tf_alias = (TextBase) value;
            break;
          case 11:
            this.tf_members = (TextBase) value;
            break;
          case 12:
            this.mc_guildRankBaseIcon = (BitmapBase) value;
            break;
          case 13:
            this.IsGuild = (bool) value;
            break;
          case 14:
            this.IsCoop = (bool) value;
            break;
          case 15:
            this.ItemVO = (RankVO) value;
            break;
          case 16:
            this.BoundsRect = (Rectangle) value;
            break;
          case 17:
            // Goes through the IsPlayer setter, which only toggles the highlight frame's
            // visibility.
            this.IsPlayer = (bool) value;
            break;
          default:
            // Tokens this class did not issue throw at level 0.
            throw new FastAccessException(token);
        }
      }
    }

    /// <summary>
    /// Mirrors SetFastValue: nonzero levels are forwarded with level minus one, and tokens 1 to 18
    /// return the matching member, with bool and Rectangle values boxed.
    /// </summary>
    object IFastAccess.GetFastValue(int token, int level)
    {
      if (level != 0)
        return this.__n7e112281d370f3d69a0cd4d1(token, level - 1);
      switch (token)
      {
        case 1:
          return mc_background;
        case 2:
          return mc_selectedBackground;
        case 3:
          return mc_portraitBg;
        case 4:
          return mc_portrait;
        case 5:
          return tf_userName;
        case 6:
          return tf_userLevel;
        case 7:
          return tf_rank;
        case 8:
          return tf_score;
        case 9:
          return mc_battleRating;
        case 10:
          return tf_alias;
        case 11:
          return tf_members;
        case 12:
          return mc_guildRankBaseIcon;
        case 13:
          return IsGuild;
        case 14:
          return IsCoop;
        case 15:
          return ItemVO;
        case 16:
          return BoundsRect;
        case 17:
          return IsPlayer;
        case 18:
          return RateIcon;
        default:
          throw new FastAccessException(token);
      }
    }

    /// <summary>
    /// Turns a type-and-member key into a token. Synchronized locks on the RankItem type, so two
    /// threads cannot build the table at the same time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
    {
      // Built once, on first use; the capacity of 18 matches the number of entries.
      if (RankItem.__FastAccessMap == null)
        RankItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(18)
        {
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_background")] = 1,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_selectedBackground")] = 2,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_portraitBg")] = 3,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_portrait")] = 4,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_userName")] = 5,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_userLevel")] = 6,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_rank")] = 7,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_score")] = 8,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_battleRating")] = 9,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_alias")] = 10,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_members")] = 11,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_guildRankBaseIcon")] = 12,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "IsGuild")] = 13,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "IsCoop")] = 14,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "ItemVO")] = 15,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "BoundsRect")] = 16,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "IsPlayer")] = 17,
          [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "RateIcon")] = 18
        };
      int num;
      // A key that is not in this table is looked up through Sprite with the level raised by one,
      // so a member found one class up carries level 1.
      if (!RankItem.__FastAccessMap.TryGetValue(fastTokenKey, out num))
        return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
      // Packs the id into the low 24 bits and the level above them. For tf_score at level 0 the
      // token is 8; at level 2 it would be 8 | 2 << 24 = 33554440.
      return num | level << 24;
    }
  }
}
