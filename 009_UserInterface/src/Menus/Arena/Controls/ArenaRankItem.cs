/*
 * Builds one fixed-size row of an arena leaderboard and fills it from a RankVO. The constructor
 * creates every child display object once, at fixed positions. Callers then set ItemVO and IsGuild
 * and call RefreshDisplay, which restyles the row for ranks 1 to 3, switches between the guild and
 * player layouts, loads a portrait and places the battle rating after the name. The IFastAccess
 * members read and write the row's fields by integer token. The static cyn method turns a
 * type-and-name key into such a token through a lazily built map, whose numbering must match both
 * switch statements.
 */
using System;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Assets;
using UserInterface.Controls.FreemiumBar.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Arena.Controls
{
    /// <summary>
    /// Keeps every child display object in a field, so RefreshDisplay can restyle it in place and
    /// the IFastAccess members can replace it by token.
    /// </summary>
    public class ArenaRankItem : Sprite, IFastAccess
    {
        private AssetBase mc_background;

        /// <summary>
        /// Its visibility is the whole state behind IsPlayer. RefreshDisplay never touches it; for
        /// ranks above 3 the self-highlight comes from swapping mc_background's image instead.
        /// </summary>
        private AssetBase mc_selectedBackground;

        private AssetBase mc_separator;

        /// <summary>
        /// Set up only in the constructor and never changed afterwards, so the trophy appears on
        /// every row whatever the rank.
        /// </summary>
        private AssetBase mc_trophy;

        private ImageLoaderBase mc_portrait;

        private TextBase tf_userName;

        private TextBase tf_level;

        private TextBase tf_rank;

        private TextBase tf_score;

        /// <summary>
        /// Its X is recomputed on every RefreshDisplay from the rendered width of tf_userName, so
        /// it has no fixed position.
        /// </summary>
        private BattleRating mc_battleRating;

        /// <summary>
        /// Shown only for guild rows; RefreshDisplay toggles it against the portrait and battle
        /// rating.
        /// </summary>
        private TextBase tf_alias;

        /// <summary>
        /// Only read by RefreshDisplay, so changing it does nothing on screen until RefreshDisplay
        /// runs again.
        /// </summary>
        public bool IsGuild { get; set; }

        /// <summary>
        /// Null is allowed: RefreshDisplay then returns without changing anything, and the row
        /// keeps its previous contents.
        /// </summary>
        public RankVO ItemVO { get; set; }

        /// <summary>
        /// Serves as the row's local bounds through UpdateLocalBounds. Only the constructor and
        /// SetFastValue token 14 can change it.
        /// </summary>
        public Rectangle BoundsRect { get; private set; }

        /// <summary>
        /// Reads and writes through to mc_selectedBackground, so replacing that field by token 2
        /// drops the old visibility state.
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
        public ArenaRankItem()
        {
            // The frame image in mc_background is later replaced by RefreshDisplay, but its height
            // at construction also sets the name and level text positions below.
            this.mc_background = new AssetBase(menuArena.arena_ranking_frame_normal);
            this.mc_background.Name = "mc_background";
            base.AddChild(this.mc_background);
            this.mc_selectedBackground = new AssetBase(menuArena.arena_ranking_frame_selected);
            this.mc_selectedBackground.Name = "mc_selectedBackground";
            this.mc_selectedBackground.Visible = false;
            base.AddChild(this.mc_selectedBackground);
            this.mc_separator = new AssetBase(menuArena.arena_ranking_frame_normal_separator);
            this.mc_separator.Name = "mc_separator";
            this.mc_separator.X = 1015f;
            this.mc_separator.Y = 20f;
            base.AddChild(this.mc_separator);
            this.mc_portrait = new ImageLoaderBase(118f, 118f);
            this.mc_portrait.Name = "mc_portrait";
            this.mc_portrait.X = 164f;
            this.mc_portrait.Y = 4f;
            this.mc_portrait.Graphics.Clear();
            base.AddChild(this.mc_portrait);
            // The 0.9 scale and Y of -8 put the trophy slightly above the row's top edge, outside
            // the 0-based BoundsRect.
            this.mc_trophy = new AssetBase(Assets._loaded.AsyncPVPTrophy);
            this.mc_trophy.Name = "mc_trophy";
            this.mc_trophy.ScaleX = 0.9f;
            this.mc_trophy.ScaleY = 0.9f;
            this.mc_trophy.X = 1020f;
            this.mc_trophy.Y = -8f;
            base.AddChild(this.mc_trophy);
            this.tf_alias = new TextBase();
            this.tf_alias.Name = "tf_alias";
            this.tf_alias.X = 149f;
            this.tf_alias.Y = 61f;
            this.tf_alias.Width = 150f;
            this.tf_alias.FontName = "BebasNeue";
            this.tf_alias.FontSize = 60;
            this.tf_alias.TextColor = 13543423u;
            this.tf_alias.UseDefaultShadow = false;
            this.tf_alias.Align = TextFormatAlign.Center;
            this.tf_alias.IsUpperCase = true;
            // Hidden until RefreshDisplay finds a guild row.
            this.tf_alias.Visible = false;
            base.AddChild(this.tf_alias);
            this.tf_rank = new TextBase();
            this.tf_rank.Name = "tf_rank";
            this.tf_rank.X = 3f;
            this.tf_rank.Y = 65f;
            this.tf_rank.Width = 155f;
            this.tf_rank.FontName = "BebasNeue";
            this.tf_rank.FontSize = 50;
            this.tf_rank.TextColor = 15396086u;
            this.tf_rank.IsUpperCase = false;
            this.tf_rank.Align = TextFormatAlign.Center;
            base.AddChild(this.tf_rank);
            this.tf_userName = new TextBase();
            this.tf_userName.Name = "tf_userName";
            this.tf_userName.X = 310f;
            // The name sits 20 above the frame's vertical middle and the level text 23 below it.
            // For example, a frame 127 high gives Y 43.5 here and 86.5 for tf_level.
            this.tf_userName.Y = this.mc_background.Height * 0.5f - 20f;
            this.tf_userName.Width = 600f;
            this.tf_userName.FontName = "BebasNeue";
            this.tf_userName.FontSize = 50;
            this.tf_userName.TextColor = 15396086u;
            this.tf_userName.UseDefaultShadow = false;
            this.tf_userName.IsUpperCase = true;
            this.tf_userName.Align = TextFormatAlign.Left;
            base.AddChild(this.tf_userName);
            this.tf_level = new TextBase();
            this.tf_level.Name = "tf_level";
            this.tf_level.X = 310f;
            this.tf_level.Y = this.mc_background.Height * 0.5f + 23f;
            this.tf_level.Width = 600f;
            this.tf_level.FontName = "BebasNeue";
            this.tf_level.FontSize = 30;
            this.tf_level.TextColor = 10600446u;
            this.tf_level.UseDefaultShadow = false;
            this.tf_level.IsUpperCase = false;
            this.tf_level.Align = TextFormatAlign.Left;
            base.AddChild(this.tf_level);
            this.mc_battleRating = new BattleRating();
            this.mc_battleRating.Name = "mc_battleRating";
            // The chained assignment sets both scales to 0.75. X is left unset here because
            // RefreshDisplay places it after the name text.
            this.mc_battleRating.ScaleX = (this.mc_battleRating.ScaleY = 0.75f);
            this.mc_battleRating.Y = 13f;
            base.AddChild(this.mc_battleRating);
            this.tf_score = new TextBase();
            this.tf_score.Name = "tf_score";
            this.tf_score.X = 1110f;
            this.tf_score.Y = 60f;
            this.tf_score.Width = 240f;
            this.tf_score.FontName = "BebasNeue";
            this.tf_score.FontSize = 80;
            this.tf_score.UseDefaultShadow = false;
            this.tf_score.IsUpperCase = false;
            this.tf_score.Align = TextFormatAlign.Center;
            base.AddChild(this.tf_score);
            // Measured once, from the frame image loaded at construction. Later image swaps in
            // RefreshDisplay do not recompute the hit area.
            base.HitRect = this.mc_background.GetBounds(this);
            // Fixed size rather than measured from the children, so the trophy's overhang and the
            // text widths never change the reported bounds.
            this.BoundsRect = new Rectangle(0f, 0f, 1288f, 127f);
        }

        /// <summary>
        /// All text, styling and visibility changes happen before the portrait await. Placing the
        /// battle rating is the only step that waits for the portrait load to finish.
        /// </summary>
        public async void RefreshDisplay()
        {
            if (this.ItemVO != null)
            {
                // Ranks 1, 2 and 3 each get their own frame, separator and glow on the score.
                // Every other rank, including 0 and negatives, falls to the default branch.
                switch (this.ItemVO.Rank)
                {
                    case 1:
                        this.mc_background.Img = menuArena.arena_ranking_frame_gold;
                        this.mc_separator.Img = menuArena.arena_ranking_frame_gold_separator;
                        this.tf_score.TextColor = 15396086u;
                        this.tf_score.Filters = new Filter[]
					{
						new GlowFilter(Color32.FromARGB(1722385450u), 28f, 24f, 2f, false)
					};
                        break;
                    case 2:
                        this.mc_background.Img = menuArena.arena_ranking_frame_silver;
                        this.mc_separator.Img = menuArena.arena_ranking_frame_silver_separator;
                        this.tf_score.TextColor = 15396086u;
                        this.tf_score.Filters = new Filter[]
					{
						new GlowFilter(Color32.FromARGB(1719895948u), 28f, 24f, 2f, false)
					};
                        break;
                    case 3:
                        this.mc_background.Img = menuArena.arena_ranking_frame_bronze;
                        this.mc_separator.Img = menuArena.arena_ranking_frame_bronze_separator;
                        this.tf_score.TextColor = 15396086u;
                        this.tf_score.Filters = new Filter[]
					{
						new GlowFilter(Color32.FromARGB(1722831415u), 28f, 24f, 2f, false)
					};
                        break;
                    default:
                        // Only outside the top three does IsSelf matter: a top-three row keeps its
                        // medal frame even when it is the viewer's own entry.
                        this.mc_background.Img = ((this.ItemVO.IsSelf) ? menuArena.arena_ranking_frame_selected : menuArena.arena_ranking_frame_normal);
                        this.mc_separator.Img = ((this.ItemVO.IsSelf) ? menuArena.arena_ranking_frame_selected_separator : menuArena.arena_ranking_frame_normal_separator);
                        // The default branch must reset the color and filters, because a reused
                        // row may still carry the glow from an earlier top-three rank.
                        this.tf_score.TextColor = 10600446u;
                        this.tf_score.Filters = Config.TextColors.BasicShadow;
                        break;
                }
                TextBase rankText = this.tf_rank;
                int rank = this.ItemVO.Rank;
                rankText.Text = rank.ToString();
                // With DisplayScore false the score field is emptied rather than hidden, so the
                // previous score text does not linger.
                this.tf_score.Text = ((!this.ItemVO.DisplayScore) ? "" : this.ItemVO.Score.ToString());
                // Guild rows hide the portrait and battle rating and show the alias; player rows
                // do the opposite. One assignment covers both display objects.
                this.mc_portrait.Visible = (this.mc_battleRating.Visible = !this.IsGuild);
                this.tf_alias.Visible = this.IsGuild;
                if (this.IsGuild)
                {
                    // In guild rows the name line holds the guild's Name and the second line holds
                    // a localized label followed by its Level.
                    this.tf_alias.Text = LocalizationManager.ApplyFontAsLengthEncode(this.ItemVO.Alias);
                    this.tf_userName.Text = string.Format("{0}", LocalizationManager.ApplyFontAsLengthEncode(this.ItemVO.Name));
                    this.tf_level.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + this.ItemVO.Level;
                }
                else
                {
                    this.tf_userName.Text = LocalizationManager.ApplyFontAsLengthEncode(this.ItemVO.Name);
                    // A null GuildName clears the line. An empty string still produces "[]".
                    if (this.ItemVO.GuildName != null)
                    {
                        this.tf_level.Text = string.Format("[{0}]", this.ItemVO.GuildName);
                    }
                    else
                    {
                        this.tf_level.Text = "";
                    }
                    // Falls back to FakePortrait when Portrait is null or empty.
                    if (string.IsNullOrEmpty(this.ItemVO.Portrait))
                    {
                        // Because the method is async void, callers cannot await this load, and
                        // the lines after it run only once it completes.
                        await this.mc_portrait.Load(this.ItemVO.FakePortrait);
                    }
                    else
                    {
                        await this.mc_portrait.Load(this.ItemVO.Portrait);
                    }
                }
                // Places the rating 20 past the end of the rendered name. For example, X 310 with
                // a 200-wide name gives 530. Guild rows run this too, though the rating is hidden
                // there.
                this.mc_battleRating.X = this.tf_userName.X + this.tf_userName.TextWidth + 20f;
                this.mc_battleRating.BattleRatingAmount = this.ItemVO.BattleRating;
            }
        }

        /// <summary>
        /// Returns the fixed BoundsRect instead of combining the children's bounds.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return this.BoundsRect;
        }

        /// <summary>
        /// Level counts how many class levels up the inheritance chain the token belongs to. Level
        /// 0 is this class; otherwise the call is passed to the base with the level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        // Each cast throws if the value has the wrong type. A null value is stored
                        // as it is.
                        this.mc_background = (AssetBase)value;
                        break;
                    case 2:
                        this.mc_selectedBackground = (AssetBase)value;
                        break;
                    case 3:
                        this.mc_separator = (AssetBase)value;
                        break;
                    case 4:
                        this.mc_trophy = (AssetBase)value;
                        break;
                    case 5:
                        this.mc_portrait = (ImageLoaderBase)value;
                        break;
                    case 6:
                        this.tf_userName = (TextBase)value;
                        break;
                    case 7:
                        this.tf_level = (TextBase)value;
                        break;
                    case 8:
                        this.tf_rank = (TextBase)value;
                        break;
                    case 9:
                        this.tf_score = (TextBase)value;
                        break;
                    case 10:
                        this.mc_battleRating = (BattleRating)value;
                        break;
                    case 11:
                        this.tf_alias = (TextBase)value;
                        break;
                    case 12:
                        this.IsGuild = (bool)value;
                        break;
                    case 13:
                        this.ItemVO = (RankVO)value;
                        break;
                    case 14:
                        this.BoundsRect = (Rectangle)value;
                        break;
                    case 15:
                        // Token 15 writes through the IsPlayer property into the current
                        // mc_selectedBackground, so if tokens 2 and 15 are both set, their order
                        // decides which object gets the visibility.
                        this.IsPlayer = (bool)value;
                        break;
                    default:
                        // Tokens outside 1 to 15 at level 0 are rejected, not ignored.
                        throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Mirrors SetFastValue token for token. The bool and Rectangle values are boxed into the
        /// returned object.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            object result;
            switch (token)
            {
                case 1:
                    result = this.mc_background;
                    break;
                case 2:
                    result = this.mc_selectedBackground;
                    break;
                case 3:
                    result = this.mc_separator;
                    break;
                case 4:
                    result = this.mc_trophy;
                    break;
                case 5:
                    result = this.mc_portrait;
                    break;
                case 6:
                    result = this.tf_userName;
                    break;
                case 7:
                    result = this.tf_level;
                    break;
                case 8:
                    result = this.tf_rank;
                    break;
                case 9:
                    result = this.tf_score;
                    break;
                case 10:
                    result = this.mc_battleRating;
                    break;
                case 11:
                    result = this.tf_alias;
                    break;
                case 12:
                    result = this.IsGuild;
                    break;
                case 13:
                    result = this.ItemVO;
                    break;
                case 14:
                    result = this.BoundsRect;
                    break;
                case 15:
                    result = this.IsPlayer;
                    break;
                default:
                    throw new FastAccessException(token);
            }
            return result;
        }
        /// <summary>
        /// The Synchronized attribute on a static method serializes all calls through one lock on
        /// the type, so the lazy map build below cannot run twice at once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int cyn(FastTokenKey fastTokenKey, int level)
        {
            // Built on the first call and kept for the life of the process. The numbers here must
            // stay in step with both switch statements.
            if (ArenaRankItem.__FastAccessMap == null)
            {
                ArenaRankItem.__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(15)
			{
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "mc_background"),
					1
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "mc_selectedBackground"),
					2
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "mc_separator"),
					3
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "mc_trophy"),
					4
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "mc_portrait"),
					5
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "tf_userName"),
					6
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "tf_level"),
					7
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "tf_rank"),
					8
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "tf_score"),
					9
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "mc_battleRating"),
					10
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "tf_alias"),
					11
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "IsGuild"),
					12
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "ItemVO"),
					13
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "BoundsRect"),
					14
				},
				{
					new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRankItem", "IsPlayer"),
					15
				}
			};
            }
            int num;
            if (!ArenaRankItem.__FastAccessMap.TryGetValue(fastTokenKey, out num))
            {
                // Names this class does not declare go to Sprite's lookup with the level raised by
                // one, matching the decrement that SetFastValue and GetFastValue apply when
                // forwarding.
                num = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes into bits 24 and up, while the token stays in the low bits. For
                // example, token 6 at level 2 gives 6 | (2 << 24) = 33554438.
                num |= level << 24;
            }
            return num;
        }
        #region IFastAccess Support
        /// <summary>
        /// Stays null until cyn first runs; nothing else in this class fills it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap = null;
        #endregion
    }
}
