using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Debug.Controls
{
	/// <summary>
	/// Lays the cheat tabs' buttons out in rows of Columns, in the order they are created.
	/// </summary>
	public class CheatButtonHolder : Sprite
	{
		public int Columns { get; set; } = 4;

		public float CellWidth { get; set; } = 480f;

		public float CellHeight { get; set; } = 130f;

		private int _count;

		public SimpleButton CreateItem(string background, string name, string label = null)
		{
			var button = new SimpleButton(background);
			button.Name = name;
			button.X = (_count % Columns) * CellWidth;
			button.Y = (_count / Columns) * CellHeight;
			if (label != null)
			{
				button.Textfield.Text = label;
			}
			AddChild(button);
			_count++;
			return button;
		}
	}
}
