using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Debug.Menus.MultiplayerMap.Controls.VO;
using UserInterface.Utilities;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	/// <summary>
	/// A resource tower's marker on the debug map, centred on its origin: a box coloured by who
	/// holds the tower (green: you, red: another player, grey: no one; faded while a team of yours
	/// is on its way) under a "LV level TYPE" caption. Setting Data redraws it.
	/// </summary>
	internal class MultiplayerMapResourceTower : ButtonBase
	{
		private const float SIZE = 200f;

		private MultiplayerMapResourceTowerVO _data;
		private Sprite _background;
		private TextBase _levelText;

		public MultiplayerMapResourceTowerVO Data
		{
			get { return _data; }
			set
			{
				_data = value;
				Refresh();
			}
		}

		public MultiplayerMapResourceTower()
		{
			_levelText = new TextBase();
			_levelText.Name = "levelText";
			_levelText.X = SIZE / -2f;
			_levelText.Y = SIZE / 2f + 5f;
			_levelText.Width = SIZE;
			_levelText.FontSize = 36;
			_levelText.Align = TextFormatAlign.CENTER;
			_levelText.TextColor = 0xffffff;
			AddChild(_levelText);
			Refresh();
		}

		private void Refresh()
		{
			if (_background != null)
			{
				RemoveChild(_background);
			}
			uint color = 0x808080;
			if (_data != null && _data.isOccupied)
			{
				color = _data.isOccupiedByYou ? 0x00aa00u : 0xcc0000u;
			}
			_background = Draw.DrawRectangle(SIZE / -2f, SIZE / -2f, SIZE, SIZE, color, null);
			_background.Name = "background";
			_background.Alpha = _data != null && _data.hasTeamSent ? 0.5f : 1f;
			AddChildAt(_background, 0);
			HitRect = _background.GetBounds(this);
			_levelText.Text = _data == null ? "" : string.Format("LV {0} {1}", _data.level, (_data.type ?? "").ToUpper());
		}
	}
}
