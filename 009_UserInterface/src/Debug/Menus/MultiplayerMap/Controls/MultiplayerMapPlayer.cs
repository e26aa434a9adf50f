using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Debug.Menus.MultiplayerMap.Controls.VO;
using UserInterface.Utilities;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	/// <summary>
	/// A team on its way across the debug map: a dot centred on its position (blue for yours, red
	/// once IsEnemi is set), the tower it goes to (Data) and the line drawn to it (Line).
	/// </summary>
	internal class MultiplayerMapPlayer : Sprite
	{
		private const float RADIUS = 40f;

		private bool _isEnemi;
		private Sprite _dot;

		public MultiplayerMapResourceTowerVO Data { get; set; }

		public MultiplayerMapYourLine Line { get; set; }

		public bool IsEnemi
		{
			get { return _isEnemi; }
			set
			{
				_isEnemi = value;
				Refresh();
			}
		}

		public MultiplayerMapPlayer()
		{
			MouseEnabled = false;
			MouseChildren = false;
			Refresh();
		}

		private void Refresh()
		{
			if (_dot != null)
			{
				RemoveChild(_dot);
			}
			_dot = Draw.DrawCircle(RADIUS, _isEnemi ? 0xcc0000u : 0x0066ccu);
			_dot.Name = "dot";
			AddChild(_dot);
		}
	}
}
