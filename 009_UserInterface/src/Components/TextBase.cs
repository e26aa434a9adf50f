using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;

namespace UserInterface.Components
{
	/// <summary>
	/// The UI's text field: shows its string id localized (or the id itself while debug string ids
	/// are shown), upper-cased when asked, with the default drop shadow unless turned off.
	/// </summary>
	public class TextBase : Textfield
	{
		private static readonly DropShadowFilter DefaultShadow = new DropShadowFilter(2f, 0.7853982f, 0.5f, false);

		private string stringID;
		private bool isUpperCase;
		private bool useDefaultShadow;

		public bool Version2 { get; set; }
		public bool CacheFormattedText { get; set; }
		public string TextReplacmeant { get; set; }

		/// <summary>The on-screen keyboard the field asks for when typed in.</summary>
		public SoftKeyboardType KeyboardType { get; set; }

		/// <summary>The size (in pixels) of the images the text embeds (currency icons, ...).</summary>
		public int EmbedImageSize { get; set; }

		public TextBase()
		{
			UseDefaultShadow = true;
		}

		public string StringID
		{
			get { return stringID; }
			set
			{
				stringID = value;
				RefreshText();
			}
		}

		public bool IsUpperCase
		{
			get { return isUpperCase; }
			set
			{
				isUpperCase = value;
				if (value)
					base.Text = Text.ToUpperInvariant();
			}
		}

		public new bool UseDefaultShadow
		{
			get { return useDefaultShadow; }
			set
			{
				useDefaultShadow = value;
				base.UseDefaultShadow = value;
				Filters = value ? new Filter[] { DefaultShadow } : new Filter[0];
			}
		}

		public override string Text
		{
			get { return base.Text; }
			set { base.Text = isUpperCase && value != null ? value.ToUpperInvariant() : value; }
		}

		/// <summary>Shows the string id again, in the current language.</summary>
		public virtual void RefreshText()
		{
			if (stringID == null)
				return;
			Text = DebugTweakers.ShowStringID ? stringID : LocalizationManager.FromStringID(stringID);
		}

		public void DisplayStringID(string id)
		{
			StringID = id;
		}
	}
}
