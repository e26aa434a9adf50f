/*
 * Shows an array of strings through ScrollableListView: setting Lines sets ItemCount to the
 * array's length, and the item-data handler fills each item's text field with the line at its
 * index and sizes it to the text.
 */
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A scrollable list of text lines, one text field a line.</summary>
	public class TextPane : ScrollableListView
	{
		private string[] lines = new string[0];

		public float LineSpacing { get; set; }
		public StyleSheet StyleSheet { get; set; }
		public float AutoScrollSpeed { get; set; }
		public bool PreventsTouchEndPropagation { get; set; } = true;

		public string[] Lines
		{
			get { return lines; }
			set
			{
				// Null becomes an empty array, so ItemCount is 0 and the handler never indexes a
				// null array.
				lines = value ?? new string[0];
				ItemCount = lines.Length;
			}
		}

		public TextPane(ListSettings setting) : base(setting)
		{
			// Textfield is only the default; the data handler casts every item to Textfield, so
			// any other ItemType must still be a Textfield.
			if (setting.ItemType == null)
				setting.ItemType = typeof(Textfield);
			ItemData += LineDataHandler;
		}

		/// <summary>Shows line e.ItemIndex in its text field.</summary>
		protected virtual void LineDataHandler(object sender, ListViewItemEventArgs e)
		{
			Textfield textField = (Textfield)e.DisplayItem;
			textField.Text = lines[e.ItemIndex];
			// Each line's height is its text height plus LineSpacing.
			textField.Height = textField.TextHeight + LineSpacing;
		}
	}
}
