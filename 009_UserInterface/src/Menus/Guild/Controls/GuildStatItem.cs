using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// One stat bonus of the guild: its name (a string id), its value, and for the next level's
	/// list whether the upgrade raises it.
	/// </summary>
	public class GuildStatItem : Sprite
	{
		private BitmapBase mc_bullet;
		private TextBase tf_name;
		private TextBase tf_stat;
		private bool _hasBonus;

		public string StatName
		{
			get { return tf_name.StringID; }
			set { tf_name.StringID = value; }
		}

		public string Stat
		{
			get { return tf_stat.Text; }
			set { tf_stat.Text = value; }
		}

		public bool HasBonus
		{
			get { return _hasBonus; }
			set
			{
				_hasBonus = value;
				mc_bullet.LoadBitmap(value ? menuGuild.guild_upgrade_icon_bulletpoint_on : menuGuild.guild_upgrade_icon_bulletpoint);
				tf_stat.TextColor = value ? 0x65FA23u : 15396086u;
			}
		}

		public GuildStatItem()
		{
			mc_bullet = new BitmapBase(menuGuild.guild_upgrade_icon_bulletpoint) { Name = "mc_bullet", Y = 10f };
			AddChild(mc_bullet);
			tf_name = GuildTabText.Create("tf_name", 50f, 0f, 500f, 36);
			AddChild(tf_name);
			tf_stat = GuildTabText.Create("tf_stat", 560f, 0f, 200f, 36);
			AddChild(tf_stat);
		}
	}
}
