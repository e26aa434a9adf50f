/*
 * Shows the debug opponent castle marker as a button whose bitmap is centred on the button's
 * origin. Setting the button's position therefore places the castle's middle at that point. The
 * class declares no members of its own, so its fast-access code only passes lookups, reads and
 * writes on to ButtonBase.
 */
namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Text;
	using System.Collections.Generic;
	using System.Diagnostics;
	using UserInterface.Bridges.PlayerProfile;
	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Components;
	using UserInterface.Controls;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.HeroPortraitItem;
	using UserInterface.Controls.TeamLoadoutList;
	using UserInterface.Enums;
	using UserInterface.Managers;
	using UserInterface.Menus;
	using UserInterface.Utilities;
	[AspectDescriptor("UserInterface.MenusSetDescriptor")]
	internal class MultiplayerMapOpponentCastle : ButtonBase, IFastAccess
	{
		#region Fields

		/// <summary>
		/// Shared by every instance and created on the first aut call.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		#endregion Fields

		#region Constructors

		/// @description Constructor.
		public MultiplayerMapOpponentCastle()
			: base()
		{
			// Background bitmap.
			BitmapBase background = new BitmapBase(UserInterface.Assets.debug.MultiplayerMapOpponentCastle);
			background.Name = "background";
			// Negative half-size offsets centre the image. For example, a 200 by 120 bitmap would
			// sit at (-100, -60).
			background.X = -background.Width / 2;
			background.Y = -background.Height / 2;
			this.AddChild(background);
		}

		#endregion Constructors

		#region Destructors

		#endregion Destructors

		#region Events

		#endregion Events

		#region Properties

		#endregion Properties

		#region Methods
		
		#endregion Methods

	
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A non-zero level addresses an ancestor's member, so the call goes to the base with
			// one level fewer.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);

				return;
			}

			switch (token)
			{
				// This class has no members of its own, so every level-zero token throws.
				default:
					throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}

			switch (token)
			{
				default:
					throw new FastAccessException(token);
			}
		}

		
		#region Class Parsing

/// <summary>
/// The map is created empty and nothing is added to it. Every key therefore goes to ButtonBase.bao
/// one level deeper, and the else branch is never taken here.
/// </summary>
protected static int aut(FastTokenKey fastTokenKey, int level)
{
	if (__FastAccessMap == null)
	{
		__FastAccessMap = new Dictionary<FastTokenKey, int>(0);
	}

	int token;

	if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
	{
		token = ButtonBase.bao(fastTokenKey, level + 1);
	}
	else
	{
		token |= level << 24;
	}

	return token;
}


		#endregion Class Parsing

	}
}
