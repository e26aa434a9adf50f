/*
 * A selectable room tile with a 300 by 200 background, a hidden outlined highlight above it, and
 * three text fields stacked below each other for the room's id, owner and player count. Assigning
 * RoomVo only stores the room, and the texts change only when RefreshData runs, so callers set
 * RoomVo and then call RefreshData. The selection state lives entirely in the highlight's
 * visibility.
 */
namespace UserInterface.Menus.MOBA.Controls
{
	using System.Runtime.CompilerServices;

	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Filters;

	using UserInterface.Bridges.Multiplayer.VO;
	using UserInterface.Components;
	using UserInterface.Utilities;
	
	public class FakeMobaRoomItem : Sprite
    {
        private MobaRoomVO _roomVo;
        private Sprite mc_background;
        private Sprite mc_selected;
        private TextBase tf_roomName;
        private TextBase tf_owner;
        private TextBase tf_count;

        public MobaRoomVO RoomVo
        {
            get
            {
                return _roomVo;
            }
            set
            {
                _roomVo = value;
            }
        }

        /// <summary>
        /// No separate flag backs this property: it reads and writes mc_selected's visibility, so
        /// the stored state and what is drawn always match.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mc_selected.Visible;
            }
            set
            {
                mc_selected.Visible = value;
            }
        }

        public FakeMobaRoomItem()
        {
            mc_background = Draw.DrawRectangle(0, 0, 300, 200, 0x9698F4);
            mc_background.Name = "mc_background";
            this.AddChild(mc_background);

            // The highlight is added after the background so it draws on top when shown, and it
            // starts hidden so a new item reads as unselected.
            mc_selected = Draw.DrawRectangleWithOutline(0, 0, 300, 200, 0xFFCADEFE, 0xFFEAECF6, 3f, true);
            mc_selected.Name = "mc_selected";
            mc_selected.Visible = false;
            this.AddChild(mc_selected);

            tf_roomName = new TextBase();
            tf_roomName.Name = "tf_roomName";
            tf_roomName.FontName = "Roboto";
            tf_roomName.FontSize = 35;
            tf_roomName.Width = 300;
            tf_roomName.Y = 30;
            this.AddChild(tf_roomName);

            tf_owner = new TextBase();
            tf_owner.Name = "tf_owner";
            tf_owner.FontName = "Roboto";
            tf_owner.FontSize = 35;
            tf_owner.Width = 300;
            tf_owner.Y = 70;
            this.AddChild(tf_owner);

            tf_count = new TextBase();
            tf_count.Name = "tf_count";
            tf_count.FontName = "Roboto";
            tf_count.FontSize = 35;
            tf_count.Width = 300;
            tf_count.Y = 100;
            this.AddChild(tf_count);
        }

        /// <summary>
        /// When no room is set, nothing changes and the fields keep their previous texts, so
        /// setting RoomVo to null does not clear the tile.
        /// </summary>
        public void RefreshData()
        {
            if (_roomVo != null)
            {
                tf_roomName.Text = RoomVo.RoomId;
                tf_owner.Text = RoomVo.OwnerName;
                // The count is built by string concatenation, so 3 players and a capacity of 5
                // display as "3 / 5".
                tf_count.Text = RoomVo.Players.Count + " / " + RoomVo.Capacity;
            }
        }
    }
}
