using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.GearItem
{
	/// <summary>
	/// A gear piece with its stars, level and an "equipped" mark; an empty slot shows none of it.
	/// </summary>
	public class GearFullInfoItem : GearItem
	{
		private TextBase tf_level;

		private TextBase tf_equipped;

		private bool _isEmptySlot;

		public TextBase AssetEquippedTF => tf_equipped;

		/// <summary>The red dot on the piece (its screen lights it on a better piece for the slot).</summary>
		public bool ShowRedDot
		{
			get { return mc_newsIcon.Visible; }
			set { mc_newsIcon.Visible = value; }
		}

		public bool IsEmptySlot
		{
			get
			{
				return _isEmptySlot;
			}
			set
			{
				_isEmptySlot = value;
				RefreshDisplay();
			}
		}

		public GearFullInfoItem()
		{
			tf_level = new TextBase();
			tf_level.Name = "tf_level";
			mc_content.AddChild(tf_level);
			tf_equipped = new TextBase();
			tf_equipped.Name = "tf_equipped";
			tf_equipped.Visible = false;
			mc_content.AddChild(tf_equipped);
		}

		protected override void RefreshDisplay()
		{
			base.RefreshDisplay();
			bool shown = GearVO != null && !_isEmptySlot;
			mc_icon.Visible = mc_rune.Visible = tf_level.Visible = shown;
			tf_level.Text = shown ? "+" + TextUtilities.FormatNumber(GearVO.DisplayLevel) : "";
			tf_equipped.Visible = shown && GearVO.Equipped;
		}
	}
}
