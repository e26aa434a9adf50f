/*
 * Shows a star range for a gacha result as two star strips joined by a short rectangle, or as a
 * single strip when both ends are equal. SetStars gives each strip its count as both Tier and
 * TierMax, then picks hard-coded X positions for a few known pairs.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;

namespace UserInterface.Menus.Gacha.Controls
{
	class GachaStarDisplay : Sprite
	{
		// Components
		Sprite                         _inBetweenLine;
		LinearStarComponent            _starComponent1;
		LinearStarComponent            _starComponent2;

		public GachaStarDisplay()
		{   
			_starComponent1              = new LinearStarComponent(61);
			_starComponent1.Name         = "starComponent1";
			_starComponent1.Tier         = 2;
			_starComponent1.TierMax      = 3;
			_starComponent1.X            = 660;
			_starComponent1.Y            = 82;
			AddChild(_starComponent1);

			_starComponent2              = new LinearStarComponent(61);
			_starComponent2.Name         = "starComponent2";
			_starComponent2.Tier         = 2;
			_starComponent2.TierMax      = 3;
			_starComponent2.X            = 790;
			_starComponent2.Y            = 82;
			AddChild(_starComponent2);
			
			// A 30 by 8 filled rectangle drawn between the two strips.
			_inBetweenLine               = Draw.DrawRectangle(30, 8, 0xF7C354, null);
			_inBetweenLine.Name          = "inBetweenLine";
			_inBetweenLine.X             = 140;
			_inBetweenLine.Y             = 79;
			AddChild(_inBetweenLine);
		}
		
		/// <summary>
		/// Tier and TierMax are set equal so each strip shows exactly its count with no empty
		/// slots. Both are made visible first, so an earlier equal-range call does not leave them
		/// hidden.
		/// </summary>
		public void SetStars (int minStar, int maxStar)
		{
			_starComponent1.Tier         = minStar;
			_starComponent1.TierMax      = minStar;
			
			_starComponent2.Tier         = maxStar;
			_starComponent2.TierMax      = maxStar;
			
			_starComponent2.Visible      = true;
			_inBetweenLine.Visible       = true;
			
			// Only the pairs 1–3, 3–5, 4–5 and equal values have layouts; any other pair, such as
			// 2 and 4, keeps the positions from the previous call.
			if (minStar == 1 && maxStar == 3)
			{
				_starComponent1.X        = 668;
				_starComponent2.X        = 790;
				_inBetweenLine.X         = 713;
			}
			else if (minStar == 3 && maxStar == 5)
			{
				_starComponent1.X        = 663;
				_starComponent2.X        = 895;
				_inBetweenLine.X         = 825;
			}
			else if (minStar == 4 && maxStar == 5)
			{
				_starComponent1.X        = 660;
				_starComponent2.X        = 960;
				_inBetweenLine.X         = 890;
			}
			else if (minStar == maxStar)
			{
				_starComponent1.X        = 668;
				_starComponent2.Visible  = false;
				_inBetweenLine.Visible   = false;
			}
		}
	}
}
