using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Sound;
using UserInterface.Utilities;

namespace UserInterface.Components
{
	/// <summary>A list view that plays a sound when an item is tapped, selected or deselected.</summary>
	public class ListBase : ListView
	{
		public string SfxItemTap { get; set; }
		public string SfxItemTouchEnd { get; set; }
		public string SfxItemSelect { get; set; } = "sfx_ui_confirm";
		public string SfxItemDeselect { get; set; }

		public ListBase() : this(null)
		{
		}

		public ListBase(Type itemType) : base(itemType)
		{
			ItemTap += (sender, e) => PlaySfx(this, SfxItemTap);
			ItemTouchEnd += (sender, e) => PlaySfx(this, SfxItemTouchEnd);
			ItemSelect += (sender, e) => PlaySfx(this, SfxItemSelect);
			ItemDeselect += (sender, e) => PlaySfx(this, SfxItemDeselect);
		}

		public DisplayObject[] GetAllDisplayItems()
		{
			return holder.Children;
		}

		/// <summary>Plays the sound through the root's sound bridge while the list is on the stage.</summary>
		/// <summary>The fast-access token lookup derived lists chain to: ListBase adds no member.</summary>
		protected static int bag(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		internal static void PlaySfx(DisplayObject list, string sfx)
		{
			if (!string.IsNullOrEmpty(sfx))
				DisplayObjectUtilities.GetRoot(list)?.GetBridge<SoundBridge>()?.PlaySFX(sfx);
		}
	}
}
