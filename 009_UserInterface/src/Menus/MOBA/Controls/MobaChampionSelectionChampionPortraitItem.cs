using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.MOBA.Controls
{
	/// <summary>
	/// The champion selection's portrait: a champion portrait that marks a champion of the free
	/// rotation (one the player does not own but may pick for this match) with a "free" tag.
	/// </summary>
	public class MobaChampionSelectionChampionPortraitItem : ChampionPortraitItem, IFastAccess
	{
		private bool _isFreeChampion;

		protected TextBase tf_free;

		public bool IsFreeChampion
		{
			get { return _isFreeChampion; }
			set
			{
				_isFreeChampion = value;
				tf_free.Visible = value;
			}
		}

		public MobaChampionSelectionChampionPortraitItem()
		{
			tf_free = new TextBase();
			tf_free.Name = "tf_free";
			tf_free.X = 17;
			tf_free.Y = 17;
			tf_free.Width = 200;
			tf_free.FontName = "LatinTitle";
			tf_free.FontSize = 40;
			tf_free.TextColor = 0xEAECF6u;
			tf_free.Align = TextFormatAlign.CENTER;
			tf_free.StringID = "menu.common_iap_currency_free";
			tf_free.Visible = false;
			mc_holder.AddChild(tf_free);
		}
	}
}
