/*
 * Defines one text row for the champion hint list: a single multiline text field whose content is
 * chosen by string id. TextStrId reads and writes that field's StringID directly, so the row keeps
 * no state of its own.
 */
using UserInterface.Components;
using UserInterface.Config;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
namespace UserInterface.Menus.Loading.Controls
{
	public class LoadingHintChampionItem : global::Ixtarex.Engine.UI.Flash.Display.Sprite
	{
		private global::UserInterface.Components.TextBase tf_text;

		public string TextStrId
		{
			get
			{
				return this.tf_text.StringID;
			}
			set
			{
				this.tf_text.StringID = value;
			}
		}

		/// <summary>
		/// The field is 670 units wide and wraps across lines, aligned left and centred vertically.
		/// Its position within the list is set by the parent's creation handler.
		/// </summary>
		public LoadingHintChampionItem()
		{
			this.tf_text = new global::UserInterface.Components.TextBase();
			this.tf_text.Name = "tf_text";
			this.tf_text.Width = 670f;
			this.tf_text.FontName = "Roboto";
			this.tf_text.FontSize = 35;
			this.tf_text.TextColor = 9869556u;
			this.tf_text.Multiline = true;
			this.tf_text.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
			this.tf_text.VAlign = global::Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;
			this.tf_text.AntiSpillType = global::Ixtarex.Engine.UI.Flash.Text.AntiSpillType.Strict;
			base.AddChild(this.tf_text);
		}
	}
}
