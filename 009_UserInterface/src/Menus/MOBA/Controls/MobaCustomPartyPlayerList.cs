/*
 * Lays out a vertical column of champion portraits, each with a name label and a name background
 * beside it. The column is mirrored to the left for the opponent side and to the right otherwise.
 * RefreshItemsLayout rebuilds the label and background lists so that index i in list_names,
 * list_bgs and the portrait items all refer to the same slot. AddPlayer and RemovePlayer depend on
 * that shared index to fill or clear a slot. Backgrounds start hidden and are shown only for a
 * slot whose player has a non-empty name.
 */
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
	public class MobaCustomPartyPlayerList : MobaPartyPlayerList, IFastAccess
    {
        private List<AssetBase> list_bgs = new List<AssetBase>();

        public bool IsOpponent { get; set; }

		protected override void RefreshItemsLayout()
		{
			// The holder and the label list are created on the first layout and then reused. Every
			// call empties both lists and builds one label and one background per item, so the
			// lists always match ItemCount.
			if (mc_namesHolder == null)
			{
				list_names = new List<TextBase>();

				mc_namesHolder = new Sprite();
				mc_namesHolder.Name = "mc_namesHolder";
				AddChild(mc_namesHolder);
			}

            mc_namesHolder.RemoveAllChildren();
            list_names.Clear();
            list_bgs.Clear();

			ChampionPortraitItem item;
            for ( int i = 0; i < ItemCount; ++i)
			{
				item = GetItem (i);

                AssetBase bg = new AssetBase(menuMoba.moba_partyRoom_portrait_bg);
                bg.Name = "mc_bg";
                mc_namesHolder.AddChild(bg);
                list_bgs.Add(bg);

                TextBase tf_name = new TextBase();
				tf_name.Name = "tf_name_" + i;
                tf_name.FontName = "BebasNeue";
                tf_name.FontSize = 50;

				tf_name.TextColor = 0x9698F4;

				tf_name.Width = 400;

                mc_namesHolder.AddChild(tf_name);
				list_names.Add (tf_name);

				item.ScaleX = 0.65f;
				item.ScaleY = 0.65f;
				item.X = 0;
				// Slots are stacked with a gap of 16 below each item's height. For example, if an
				// item is 100 high, slot 2 sits at Y = 116 * 2 = 232.
				item.Y = (item.Height + 16f) * i;

				if (IsOpponent)
				{
					tf_name.Align = TextFormatAlign.RIGHT;
					tf_name.X = item.X - tf_name.Width - 90;

                    bg.X = -325f;
				}
				else
				{
					tf_name.Align = TextFormatAlign.LEFT;
                    tf_name.X = item.X + 50;

                    bg.X = 285f;
                    bg.Width = -bg.Width;
                }
				// The label is raised by half its font size, 25 here, so it centres on the item's
				// Y. The background is then centred on the label and shifted 5 down.
				tf_name.Y = item.Y - tf_name.FontSize * 0.5f;
                bg.Y = tf_name.Y - bg.Height * 0.5f + 5f;
                bg.Visible = false;
				// Every label starts empty and every background starts hidden until AddPlayer
				// fills the slot.
				tf_name.Text = "";
			}
		}

        public override GroupLobbyChampionPortraitItem AddPlayer(PlayerVO playerVo)
		{
			GroupLobbyChampionPortraitItem mobaPollItem = null;
			// AddChampion returns -1 when no slot was taken. In that case no label is filled and
			// null is returned.
			int index = AddChampion (playerVo.PlayerChampionVo);
			if (index != -1)
			{
				list_names [index].Text = playerVo.PlayerName;
				mobaPollItem = GetItem (index) as GroupLobbyChampionPortraitItem;
				if (mobaPollItem is MobaLobbyChampionPortraitItem)
				{
					MobaLobbyChampionPortraitItem item = (mobaPollItem as MobaLobbyChampionPortraitItem);
					item.TrophyAsset.Text = "{icon.trophy}" + playerVo.MobaScore;
					item.TrophyAsset.Visible = !playerVo.IsBot;
				}

				// The cast to the group lobby type is not checked for null before these writes, so
				// the items are expected to be of that type.
				mobaPollItem.IsReady = true;
				mobaPollItem.PlayerVo = playerVo;

				if (playerVo.IsBot)
				{
					mobaPollItem.Portrait = "heroPortraits/AI_neutral.png";
				}

				// Slot 0 never gets its kick button shown. The other slots show it only when
				// IsRoomOwner is true.
				if (index > 0 && list_kickButtons != null)
					list_kickButtons [index].Visible = IsRoomOwner;

                //Individualize show/hide name background
                list_bgs[index].Visible = !string.IsNullOrEmpty(playerVo.PlayerName);
			}

			return mobaPollItem;
		}

        public override void RemovePlayer(int index)
        {
            base.RemovePlayer(index);
            //Individualize show/hide name background
            list_bgs[index].Visible = false;
        }
    }
}
