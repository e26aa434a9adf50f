/*
 * Shows a champion portrait for team selection, adding a leader badge, a selection glow and a
 * "new" icon that flags the strongest champion on top of the shared portrait item. The constructor
 * adds these overlays to the inherited holder and removes the inherited moba and social icons from
 * their parents. Leader state has no field of its own: it is the badge's visibility. Both the
 * IsLeader setter and RefreshData recompute the leader-skill icon so that it stays hidden while
 * this portrait is the leader.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.TeamSelection.Controls
{
    public class TeamSelectionChampionPortrait : UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem
    {
        /// <summary>
        /// Backing value for IsStrongest; the news icon's visibility is set to the same value
        /// whenever it changes.
        /// </summary>
        private Boolean _isStrong;

        #region Properties

        protected UserInterface.Components.BitmapBase mc_selectedLeader;

        private UserInterface.Components.BitmapBase mc_selectedGlow;

        private NewsIcon icon_news;

        public bool IsStrongest
        {
            get
            {
                return _isStrong;
            }
            set
            {
                // Every set resets the icon to the New type. True then shows it and plays its
                // animation, while false hides it and releases the animation.
                icon_news.SetType(NewsIconType.New);
                icon_news.Visible = value;
                _isStrong = value;
                if (_isStrong == true)
                    icon_news.PlayAnimation();
                else
                    icon_news.ReleaseAnimation();
            }
        }

        public Boolean IsLeader
        {
            get
            {
                return mc_selectedLeader.Visible;
            }
            set
            {
                mc_selectedLeader.Visible = value;
                // This reads IsLeader after the badge was updated, so it must stay below that line
                // or the leader-skill icon would use the old leader state.
                mc_leaderSkillIcon.Visible = _championVO != null && _championVO.HasLeaderSkill && ShowLeaderSkillIcon && !IsLeader;
            }
        }

        public Boolean IsLeaderSelected
        {
            get
            {
                // Selection is stored only as the glow's visibility.
                return mc_selectedGlow.Visible;
            }
            set
            {
                mc_selectedGlow.Visible = value;
            }
        }
        #endregion

        #region Constructor
        public TeamSelectionChampionPortrait()
            : base()
        {
            // icon_news
            icon_news = new NewsIcon(NewsIconType.New);
            {
                icon_news.Name = "icon_news";
                icon_news.X = 230f;
                icon_news.Y = 10f;
                icon_news.ScaleX = 1.8f;
                icon_news.ScaleY = 1.8f;
                icon_news.MouseChildren = false;
                icon_news.MouseEnabled = false;
                icon_news.Visible = false;

                mc_holder.AddChild(icon_news);
            }


            // mc_selectedGlow
            {
                mc_selectedGlow = new UserInterface.Components.BitmapBase(Assets.menuTeamSelection.frame_portrait_selected);
                mc_selectedGlow.Name = "mc_selectedGlow";
                mc_selectedGlow.X = -24f;
                mc_selectedGlow.Y = -24f;
                mc_selectedGlow.Width = 290f;
                mc_selectedGlow.Height = 302f;
                mc_selectedGlow.Visible = false;

                // The glow is inserted at the element indicator's current index, so it sits below
                // the indicator in the holder's child order.
                mc_holder.AddChildAt(mc_selectedGlow, mc_holder.GetChildIndex(mc_elementIndicator));
            }

            // mc_selectedLeader
            {
                mc_selectedLeader = new UserInterface.Components.BitmapBase(Assets.menuTeamSelection.icon_leader);
                mc_selectedLeader.Name = "mc_selectedLeader";
                mc_selectedLeader.X = 12f;
                mc_selectedLeader.Y = 10f;
                mc_selectedLeader.Center(0.5f);
                mc_selectedLeader.Visible = false;

                mc_holder.AddChild(mc_selectedLeader);
            }


            //MobaIcon is not needed in this class
            mc_mobaIcon.Parent.RemoveChild(mc_mobaIcon);
            
            //SocialIcon is not needed in this class
            mc_socialRep.Parent.RemoveChild(mc_socialRep);

        }
        #endregion

        #region Methods

        protected override void RefreshData()
        {
            base.RefreshData();
            mc_leaderSkillIcon.Visible = _championVO != null && _championVO.HasLeaderSkill && ShowLeaderSkillIcon && !IsLeader;
            // The arena defence icon moves right to X 50 when the locked marker, the leader-skill
            // icon or the leader badge is visible, and otherwise sits at -5.
            mc_arenaDefenseIcon.X = mc_locked.Visible || mc_leaderSkillIcon.Visible || mc_selectedLeader.Visible ? 50 : -5;
        }

        /// <summary>
        /// The empty body never calls the base handler, so a touch-hold does nothing on this
        /// portrait.
        /// </summary>
        protected override void TouchHoldHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }
        #endregion
    }
}
