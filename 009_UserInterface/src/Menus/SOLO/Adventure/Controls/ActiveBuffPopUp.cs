/*
 * Pop-up that lists the player's active boosts, one per line, from the Param it is pushed with.
 */
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	/// <summary>
	/// The popup listing the player's active boosts; the lobbies set its title and description
	/// after pushing it.
	/// </summary>
	public class ActiveBuffPopUp : PopUpMenu
	{
		private TextBase tf_title;
		private TextBase tf_desc;
		private TextBase tf_boosts;

		public ActiveBuffPopUp()
		{
			Name = "menu_activeBuffPopUp";
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			AddChild(tf_title);
			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			AddChild(tf_desc);
			tf_boosts = new TextBase();
			tf_boosts.Name = "tf_boosts";
			AddChild(tf_boosts);
		}

		public void SetTitle(string stringId)
		{
			tf_title.StringID = stringId;
		}

		public void SetDesc(string stringId)
		{
			tf_desc.StringID = stringId;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			var param = e.Param as ActiveBuffPopUpParam;
			// A missing Param or boost list leaves the list empty instead of failing.
			tf_boosts.Text = param?.PlayerBoosts == null ? "" : string.Join("\n", param.PlayerBoosts);
		}
	}
}
