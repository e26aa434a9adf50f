/*
 * Holds the settings passed into an alert and the result it reports back: PopUpArgs sets text
 * keys, button labels and visibility, dismissal and a callback, and PopUpAnswer carries the chosen
 * action and parameters.
 */
using System;

namespace UserInterface.Controls.GenericAlert
{
	public class PopUpAnswer
	{
		public enum PopUpAction
		{
			/// <summary>
			/// Confirm is pinned to 0, so Cancel is 1 and Close is 2.
			/// </summary>
			Confirm = 0,
			Cancel,
			Close
		}
		
		public object Params
		{
			get;
			set;
		}
		
		public PopUpAction Action
		{
			get;
			set;
		}
	}
	
	public class PopUpArgs
	{
		public PopUpArgs()
		{
			// Defaults give empty text, only a confirm button labelled with the OK key, and
			// dismissal after answering.
			MessageStrID = "";
			TitleStrID = "";
			ConfirmLabelID = "menu.common_btn_ok";
			CancelLabelID = "menu.common_btn_cancel";
			IconPath = null;
			ShowConfirmButton = true;
			ShowCancelButton = false;
			ShowCloseButton = false;
			DismissAfter = true;
			Callback = null;
			CallbackParams = null;
			IsHandoverCodePopup = false;
		}
		
		/// <summary>
		/// DebugAlert splits this on '\n' into list lines, so the empty default yields one empty
		/// line.
		/// </summary>
		public string MessageStrID
		{
			get;
			set;
		}		

		public string TitleStrID
		{
			get;
			set;
		}
		
		public string ConfirmLabelID
		{
			get;
			set;
		}
		
		public string CancelLabelID
		{
			get;
			set;
		}
		
		public string IconPath
		{
			get;
			set;
		}
		
		public bool ShowConfirmButton
		{
			get;
			set;
		}
		
		public bool ShowCancelButton
		{
			get;
			set;
		}
		
		public bool ShowCloseButton
		{
			get;
			set;
		}
		
		public bool DismissAfter
		{
			get;
			set;
		}
		
		public PopUpAnswerHandler Callback
		{
			get;
			set;
		}
		
		public object CallbackParams
		{
			get;
			set;
		}
		
		public bool IsHandoverCodePopup
		{
			get;
			set;
		}
	}
}
