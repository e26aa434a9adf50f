using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Formats;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Patterns.Command;
using Ixtarex.Engine.Patterns;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
#if UNITY_IOS
#endif


namespace UserInterface.Controls.GenericAlert
{
	[FastAccessClass]
	public class DebugAlert : GenericAlert
	{
		TextPaneBase list_text;

		public DebugAlert()
		{
            Rectangle listRect = new Rectangle(30.0f, 0.0f, 1920.0f ,770.0f);
            ListSettings lsts_ratio = new ListSettings(new TopAlignedList(), typeof(TextBase), listRect, listRect);
			list_text = new TextPaneBase(lsts_ratio);
			list_text.Name = "list_text";
			list_text.DefaultAlign = TextFormatAlign.LEFT;
			list_text.LineSpacing = 10;
 			list_text.PreventsTouchEndPropagation = false;
            list_text.AddMask();
            list_text.AutoScrollSpeed = 0.0f;
			mc_content.AddChild(list_text);

			ViewId = "ui_debugAlert";
			IsMainInstance = false;
		}

		protected override void SetupPopUp()
		{
			btn_close.Visible = _currentPopUp.ShowCloseButton;
			btn_cancel.Visible = _currentPopUp.ShowCancelButton;
			btn_confirm.Visible = _currentPopUp.ShowConfirmButton;
			
			btn_confirm.LabelID = _currentPopUp.ConfirmLabelID;
			btn_cancel.LabelID = _currentPopUp.CancelLabelID;
			
			float assetWidth = 2048.0f;
			float assetHeight = 1154.0f;
			
			float insideMargin = 64.0f;
			float buttonsBottomMargin = 20.0f * 3.5f;
			
			tf_message.Visible = false;
			tf_title.Width = assetWidth - insideMargin * 2;

			list_text.Lines = _currentPopUp.MessageStrID.Split('\n');

			tf_title.StringID = _currentPopUp.TitleStrID;
			tf_title.Width = tf_title.TextWidth + 50;

			float newWidth = assetWidth - insideMargin;
			float newHeight = assetHeight - insideMargin;
			
			float newX = newWidth * -0.5f;
			float newY = newHeight * -0.5f;
			
			mc_background.Resize(newWidth, newHeight);
			mc_background.X = newX;
			mc_background.Y = newY;
			list_text.X = -list_text.Width * 0.5f + 32;
			list_text.Y = -list_text.Height * 0.5f - 32;
			tf_title.X = tf_title.Width * -0.5f;
			tf_title.Y = mc_background.Y + 75;
			
			btn_confirm.X = (btn_cancel.Visible ? btn_confirm.Width * 0.5f + 10 : 0.0f);
			btn_confirm.Y = newY + newHeight - btn_confirm.Height * 0.5f - buttonsBottomMargin;
			
			btn_cancel.X = -btn_cancel.Width * 0.5f - 10;
			btn_cancel.Y = newY + newHeight - btn_cancel.Height * 0.5f - buttonsBottomMargin;
			
			float closeSizeX  = 100.0f;
			float closeSizeY  = 100.0f;
			btn_close.X = newX + newWidth - closeSizeX * 0.5f;
			btn_close.Y = newY + closeSizeY * 0.5f;
			
			tf_title.StringID = _currentPopUp.TitleStrID;
			
			mc_icon.Visible = false;

			Parent.SetChildIndex(this, Parent.NumChildren - 1);
		}	
	}
}
