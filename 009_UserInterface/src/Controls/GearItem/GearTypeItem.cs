using Game;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.GearItem
{
	/// <summary>
	/// A gear set in the sale screen's list: the set, how many pieces of it the filter keeps and a
	/// news mark.
	/// </summary>
	public class GearTypeItem : ButtonBase
	{
		private TextBase tf_amount;

		private NewsIcon mc_newsIcon;

		private int _amount;

		public GearSetData.Type GearType { get; set; }

		public int Amount
		{
			get
			{
				return _amount;
			}
			set
			{
				_amount = value;
				tf_amount.Text = value.ToString();
			}
		}

		public bool HasNewItems
		{
			get
			{
				return mc_newsIcon.Visible;
			}
			set
			{
				mc_newsIcon.Visible = value;
			}
		}

		public GearTypeItem()
		{
			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			mc_content.AddChild(tf_amount);
			mc_newsIcon = new NewsIcon(NewsIconType.New);
			mc_newsIcon.Name = "mc_news";
			mc_newsIcon.Visible = false;
			mc_content.AddChild(mc_newsIcon);
		}
	}
}
