/*
 * Shows a player avatar clipped by a 130 by 130 rounded mask, with a stroke image drawn over it,
 * all centred on the portrait's origin. The avatar sits inside a container that the mask clips.
 * Setting ImagePath reloads and recentres the avatar only when the path changes.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls
{
	class ArenaPlayerPortrait : Sprite
	{
        #region Properties
        string _imagePath;
		public string ImagePath
		{
			get { return _imagePath; }
            set 
            {
				// An unchanged path returns early, so the image is not loaded again and not moved
				// again.
				if( value == _imagePath )
                {
					return;
                }

                _imagePath = value;

                RefreshDisplay(); 
            }
		}        
        #endregion

        #region Members
        ImageLoaderBase mc_avatar;
        BitmapBase mc_stroke;
        Sprite mc_mask;
        Sprite mc_container;
        
        #endregion

        #region Constructor
        public ArenaPlayerPortrait()
        {
            mc_avatar = new ImageLoaderBase(new Rectangle(0, 0, 130, 130));
            mc_container = new Sprite();
            AddChild(mc_container);
            mc_container.AddChild(mc_avatar);

            // The mask is a child of the portrait, not of the container. Assigning it as the
            // container's mask clips only the avatar and leaves the stroke unclipped.
            mc_mask = Utilities.Draw.DrawRoundRectangle(130, 130, 3, 0, null);
            mc_mask.X = -mc_mask.Width * 0.5f;
            mc_mask.Y = -mc_mask.Height * 0.5f;
            AddChild(mc_mask);

			mc_container.Mask = mc_mask;
            
            mc_stroke = new BitmapBase(Assets.menuAsyncPvp.pvp_portrait_stroke);
            mc_stroke.Name = "mc_stroke";
            mc_stroke.X = -mc_stroke.Width * 0.5f;
            mc_stroke.Y = -mc_stroke.Height * 0.5f;
            // The stroke is added last, so it draws above the masked avatar.
            AddChild(mc_stroke);
            
        }
        #endregion

        void RefreshDisplay()
        {
            mc_avatar.ImagePath = _imagePath;
            // The avatar is recentred after each load to line up with the mask. At a width of 130
            // it goes to X = -65, the same as the mask's X.
            mc_avatar.X = -mc_avatar.Width * 0.5f;
            mc_avatar.Y = -mc_avatar.Height * 0.5f;
        }




	}
}
