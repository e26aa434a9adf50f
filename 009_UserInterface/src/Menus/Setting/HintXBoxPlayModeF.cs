/*
 * Lets a player rebind the gamepad inputs for a block of game functions. Each function is a list
 * row with a button labelled by the name of its current input source. Init fills the shared name
 * array from KeyMapHelper and sizes the list. The list's item factory then builds each row and
 * stores its button in a static array. Selecting a row greys its button and waits for input. The
 * next qualifying gamepad press clears that source from any other row here and in HintXBoxCommonA,
 * then writes the new binding to KeyMapHelper. A touch anywhere on the stage cancels the wait.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.KeyMapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;


namespace UserInterface.Menus.Setting
{
	internal class HintXBoxPlayModeF : Sprite, IFastAccess
	{
		private HintXBox parentClass;

		private TextBase tf_HintXBoxPlayModeF;

		private ListBase list_HintXBoxPlayModeF;

		/// <summary>
		/// Static, so every instance shares these buttons; slot i is filled only when the list
		/// creates item i.
		/// </summary>
		private static SimpleButton[] btn_HintXBoxPlayModeF;

		private Sprite mc_BoxHintXBoxPlayModeF;

		private TextBase tf_curHintXBoxPlayModeF;

		/// <summary>
		/// Row i holds the source name bound to function i + 25. The array starts with a single
		/// entry, so the list shows one row.
		/// </summary>
		public static string[] strHintXBoxPlayModeF = new string[] { "" };

		/// <summary>
		/// True while a row waits for a gamepad press. Cleared by a qualifying press or a stage
		/// touch.
		/// </summary>
		private bool m_isSelectingButton;

		/// <summary>
		/// Set while a row is waiting, so the list tap handler leaves the name array alone.
		/// </summary>
		private bool isPressed;

		private bool isClickAnywhere;

		/// <summary>
		/// Index of the row being rebound. It is static, like the button array it indexes.
		/// </summary>
		private static int m_setlectedButton;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HintXBoxPlayModeF(HintXBox parent)
		{
			parentClass = parent;
			base.Name = "menu_HintXBoxPlayModeF";
			tf_HintXBoxPlayModeF = new TextBase();
			tf_HintXBoxPlayModeF.Name = "tf_HintXBoxPlayModeF";
			tf_HintXBoxPlayModeF.MouseEnabled = false;
			tf_HintXBoxPlayModeF.FontName = "BebasNeue";
			tf_HintXBoxPlayModeF.FontSize = 40;
			tf_HintXBoxPlayModeF.X = 45f;
			tf_HintXBoxPlayModeF.Y = 0f;
			tf_HintXBoxPlayModeF.IsUpperCase = true;
			tf_HintXBoxPlayModeF.StringID = "coop.coop_title";
			tf_HintXBoxPlayModeF.Width = 500f;
			tf_HintXBoxPlayModeF.Align = TextFormatAlign.Left;
			AddChild(tf_HintXBoxPlayModeF);

			list_HintXBoxPlayModeF = new ListBase();
			list_HintXBoxPlayModeF.Name = "list_HintXBoxPlayModeF";
			list_HintXBoxPlayModeF.X = -5f;
			list_HintXBoxPlayModeF.Y = 20f;
			list_HintXBoxPlayModeF.DeselectWhenSelected = true;
			list_HintXBoxPlayModeF.CreateItemFunction = InGameDXBoxTextItemCreateHandler;
			list_HintXBoxPlayModeF.SfxItemTouchEnd = "sfx_ui_move";
			AddChild(list_HintXBoxPlayModeF);
		}

		public void Init()
		{
			// The array must be sized before ItemCount is set, because setting the count makes the
			// list call the item factory, which writes into this array.
			for (int i = 0; i < strHintXBoxPlayModeF.Count(); i++)
			{
				GPFUNC func = (GPFUNC)(i + 25);
				string sourceName = KeyMapHelper.GetSourceName(func);
				strHintXBoxPlayModeF[i] = sourceName;
			}
			btn_HintXBoxPlayModeF = new SimpleButton[strHintXBoxPlayModeF.Count()];
			list_HintXBoxPlayModeF.ItemCount = strHintXBoxPlayModeF.Count();
		}

		public void RegisterFocusedListeners()
		{
			list_HintXBoxPlayModeF.ItemSelect += InGameDXBoxItemSelectHandler;
			list_HintXBoxPlayModeF.TouchTap += InGameDXBoxItemTouchHandler;
			InputManager.OnGamepadInputReceived += GamepadInputReceived;
			Stage.TouchBegin += StageTouchBeginHandler;
		}

		public void UnregisterFocusedListeners()
		{
			list_HintXBoxPlayModeF.ItemSelect -= InGameDXBoxItemSelectHandler;
			list_HintXBoxPlayModeF.TouchTap -= InGameDXBoxItemTouchHandler;
			InputManager.OnGamepadInputReceived -= GamepadInputReceived;
			// The stage handler is removed only when the sprite is still attached to a stage.
			if (base.Stage != null)
			{
				Stage.TouchBegin -= StageTouchBeginHandler;
			}
		}

		private void StageTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// Cancels a pending rebind. isClickAnywhere is raised only for the RestoreButtonView
			// call, so the selected row is restored as well.
			if (m_isSelectingButton)
			{
				isClickAnywhere = true;
				RestoreButtonView(m_setlectedButton);
				isClickAnywhere = false;
				isPressed = false;
				m_isSelectingButton = false;
				parentClass.CheckEmptyButtonsInGameXBox();
			}
		}

		public void RefreshLabel()
		{
			// Needs the buttons created by the item factory, since it writes every button's label.
			for (int i = 0; i < strHintXBoxPlayModeF.Count(); i++)
			{
				GPFUNC func = (GPFUNC)(i + 25);
				string sourceName = KeyMapHelper.GetSourceName(func);
				strHintXBoxPlayModeF[i] = sourceName;
				btn_HintXBoxPlayModeF[i].LabelID = strHintXBoxPlayModeF[i];
			}
		}

		/// <summary>
		/// Rows whose label is blank get the normal background and their stored name back. The row
		/// at index is skipped unless isClickAnywhere is set, so a freshly selected row stays grey.
		/// </summary>
		private void RestoreButtonView(int index)
		{
			int row = 0;
			foreach (string name in strHintXBoxPlayModeF)
			{
				if (btn_HintXBoxPlayModeF[row]?.LabelID == "" && row != index)
				{
					btn_HintXBoxPlayModeF[row].AddBackground(commonButton.btn_large, doGlow: false, centerBG: true);
					btn_HintXBoxPlayModeF[row].LabelID = name;
				}
				else if (btn_HintXBoxPlayModeF[row]?.LabelID == "" && row == index && isClickAnywhere)
				{
					btn_HintXBoxPlayModeF[row].AddBackground(commonButton.btn_large, doGlow: false, centerBG: true);
					btn_HintXBoxPlayModeF[row].LabelID = name;
				}
				row++;
			}
		}

		private void InGameDXBoxItemTouchHandler(object sender, TouchEventArgs touchEvent)
		{
			// Copies the visible labels back into the name array only when no rebind is pending.
			if (!isPressed)
			{
				SetDefaultButtonLabelID(btn_HintXBoxPlayModeF);
			}
		}

		private void SetDefaultButtonLabelID(SimpleButton[] DefaultButton)
		{
			for (int i = 0; i < strHintXBoxPlayModeF.Count(); i++)
			{
				strHintXBoxPlayModeF[i] = DefaultButton[i].LabelID;
			}
		}

		private void InGameDXBoxItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// Ignores new selections while one row is already waiting. Removing the index from
			// selectedIndexes lets the same row be chosen again later.
			if (!m_isSelectingButton)
			{
				m_isSelectingButton = true;
				SelectButtonHandler(e.ItemIndex);
				// Runs after SelectButtonHandler so any other row left blank by an earlier
				// selection is restored, while this one stays grey.
				RestoreButtonView(e.ItemIndex);
				list_HintXBoxPlayModeF.selectedIndexes.Remove(e.ItemIndex);
			}
		}

		private void SelectButtonHandler(int itemIndex)
		{
			if (m_isSelectingButton)
			{
				// A grey background scaled to 0.8 and a blank label mark the row as waiting for
				// input.
				btn_HintXBoxPlayModeF[itemIndex].AddBackground(commonButton.btn_large_grey, doGlow: false, centerBG: true);
				btn_HintXBoxPlayModeF[itemIndex].AssetBackground.ScaleX = 0.8f;
				btn_HintXBoxPlayModeF[itemIndex].AssetBackground.ScaleY = 0.8f;
				btn_HintXBoxPlayModeF[itemIndex].LabelID = "";
				m_setlectedButton = itemIndex;
				isPressed = true;
				BindingActive();
			}
		}

		private void GamepadInputReceived(InputSource newSource, float arg2)
		{
			// Acts only while a row is waiting. Sources whose numeric value is from 0 to 7 are
			// ignored.
			if (!m_isSelectingButton || ((int)newSource >= 0 && (int)newSource <= 7))
			{
				return;
			}
			// Only an input value of exactly 1f completes the binding; other values are ignored.
			if (arg2 == 1f)
			{
				string sourceName = KeyMapHelper.GetSourceName(newSource);
				// If another row here already uses this source, that row's name is blanked and its
				// label redrawn, so one source is never bound twice in this list.
				if (strHintXBoxPlayModeF.Contains(sourceName))
				{
					int heldRow = Array.IndexOf(strHintXBoxPlayModeF, sourceName);
					strHintXBoxPlayModeF[heldRow] = "";
					BackToDefault(heldRow);
				}
				// The same source is also removed from the shared HintXBoxCommonA names from index
				// 2 onward, and the parent resets each cleared entry.
				for (int i = 2; i < HintXBoxCommonA.strHintXBoxCommonA.Count(); i++)
				{
					if (HintXBoxCommonA.strHintXBoxCommonA[i] == sourceName)
					{
						HintXBoxCommonA.strHintXBoxCommonA[i] = "";
						parentClass.ResetHintXBoxCommonA(i);
					}
				}
				// Runs after the duplicates are cleared, so the row being rebound keeps the new
				// name even if it held that source before.
				UpdateKeyInGameDXBoxControl(newSource);
				isPressed = false;
				m_isSelectingButton = false;
				BindingActive();
			}
		}

		private void UpdateKeyInGameDXBoxControl(InputSource source)
		{
			// Stores the new name in the array and on the button, restores the normal background,
			// then writes the binding through RebindingKey.
			strHintXBoxPlayModeF[m_setlectedButton] = KeyMapHelper.GetSourceName(source);
			btn_HintXBoxPlayModeF[m_setlectedButton].LabelID = (strHintXBoxPlayModeF[m_setlectedButton] = KeyMapHelper.GetSourceName(source));
			btn_HintXBoxPlayModeF[m_setlectedButton].AddBackground(commonButton.btn_large, doGlow: false, centerBG: true);
			RebindingKey(source);
		}

		private void RebindingKey(InputSource src)
		{
			// Uses the same +25 offset as Init, so row 0 maps to function 25.
			KeyMapHelper.SetSource((GPFUNC)(m_setlectedButton + 25), src);
		}

		/// <summary>
		/// Builds one row: a background image, a caption and the rebind button. Rows are stacked 75
		/// units apart, so item 2 sits at Y = 150.
		/// </summary>
		private DisplayObject InGameDXBoxTextItemCreateHandler(int itemIndex, params object[] args)
		{
			mc_BoxHintXBoxPlayModeF = new Sprite();
			mc_BoxHintXBoxPlayModeF.Name = "mc_BoxRC" + itemIndex;
			BitmapBase bitmapBase = new BitmapBase(menuPopup.popup_glow02_legalAge);
			bitmapBase.Name = "mc_legalBg";
			bitmapBase.MouseChildren = false;
			bitmapBase.MouseEnabled = false;
			bitmapBase.ScaleX = 1.8f;
			bitmapBase.ScaleY = 0.7f;
			mc_BoxHintXBoxPlayModeF.AddChild(bitmapBase);
			tf_curHintXBoxPlayModeF = new TextBase();
			tf_curHintXBoxPlayModeF.Name = "tf_curRC";
			tf_curHintXBoxPlayModeF.MouseEnabled = false;
			tf_curHintXBoxPlayModeF.FontName = "Roboto";
			tf_curHintXBoxPlayModeF.FontSize = 30;
			tf_curHintXBoxPlayModeF.X = 75f;
			tf_curHintXBoxPlayModeF.Y = 45f;
			tf_curHintXBoxPlayModeF.IsUpperCase = false;
			tf_curHintXBoxPlayModeF.Align = TextFormatAlign.Left;
			mc_BoxHintXBoxPlayModeF.AddChild(tf_curHintXBoxPlayModeF);
			btn_HintXBoxPlayModeF[itemIndex] = new SimpleButton(commonButton.btn_large);
			btn_HintXBoxPlayModeF[itemIndex].Name = "btn_HintXBoxPlayModeF";
			btn_HintXBoxPlayModeF[itemIndex].SfxTouchEnd = "sfx_ui_item_select";
			btn_HintXBoxPlayModeF[itemIndex].Textfield.FontName = "Roboto";
			btn_HintXBoxPlayModeF[itemIndex].Textfield.Filters = TextColors.LightBlueShadowLarge;
			btn_HintXBoxPlayModeF[itemIndex].MouseChildren = false;
			btn_HintXBoxPlayModeF[itemIndex].MouseEnabled = true;
			btn_HintXBoxPlayModeF[itemIndex].X = 445f;
			btn_HintXBoxPlayModeF[itemIndex].Y = 20f;
			btn_HintXBoxPlayModeF[itemIndex].ScaleX = 0.4f;
			btn_HintXBoxPlayModeF[itemIndex].ScaleY = 0.6f;
			mc_BoxHintXBoxPlayModeF.AddChild(btn_HintXBoxPlayModeF[itemIndex]);
			GPFUNC gPFUNC = (GPFUNC)(itemIndex + 25);
			// The caption and the first button label are set only when the row's function is
			// GPF_Bomb.
			if (gPFUNC == GPFUNC.GPF_Bomb)
			{
				tf_curHintXBoxPlayModeF.StringID = "skills.coop_revive_name";
				btn_HintXBoxPlayModeF[itemIndex].LabelID = strHintXBoxPlayModeF[itemIndex];
			}
			mc_BoxHintXBoxPlayModeF.Y = 75 * itemIndex;
			return mc_BoxHintXBoxPlayModeF;
		}

		public void setButton(string[] button)
		{
			int row = 0;
			// Copies names by position into the existing array, starting at row 0.
			foreach (string name in button)
			{
				strHintXBoxPlayModeF[row] = name;
				row++;
			}
		}

		public string[] getButton()
		{
			// Returns the live array, so changes made by the caller also change this list's names.
			return strHintXBoxPlayModeF;
		}

		public void BackToDefault(int index)
		{
			// Shows whatever name the array holds for that row; after a duplicate is cleared, this
			// is the blanked name.
			btn_HintXBoxPlayModeF[index].LabelID = strHintXBoxPlayModeF[index];
		}

		public void DefaultKey()
		{
			for (int i = 0; i < strHintXBoxPlayModeF.Count(); i++)
			{
				// Resets both the stored name and the label to each function's default source,
				// looked up with DIRECTION._.
				InputSource defaultSrc = KeyMapHelper.GetDefaultSrc((GPFUNC)(i + 25), DIRECTION._);
				btn_HintXBoxPlayModeF[i].LabelID = (strHintXBoxPlayModeF[i] = KeyMapHelper.GetSourceName(defaultSrc));
			}
		}

		public void BindUnassignedFunctionToEmptyKey()
		{
			for (int i = 0; i < strHintXBoxPlayModeF.Count(); i++)
			{
				// A row with a blank name has its function set to InputSource._UNDEFINED in the
				// key map.
				if (strHintXBoxPlayModeF[i] == "")
				{
					KeyMapHelper.SetSource((GPFUNC)(25 + i), InputSource._UNDEFINED);
				}
			}
		}

		private void BindingActive()
		{
			// Mirrors the pending-rebind state into the static flag on SettingTabHint.
			if (m_isSelectingButton)
			{
				SettingTabHint.isBindingXBoxActive = true;
			}
			else
			{
				SettingTabHint.isBindingXBoxActive = false;
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level means the token belongs to a base class, so the call is passed down
			// with the level reduced by one.
			if (level != 0)
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
			case 1:
				parentClass = (HintXBox)value;
				break;
			case 2:
				tf_HintXBoxPlayModeF = (TextBase)value;
				break;
			case 3:
				list_HintXBoxPlayModeF = (ListBase)value;
				break;
			case 4:
				mc_BoxHintXBoxPlayModeF = (Sprite)value;
				break;
			case 5:
				tf_curHintXBoxPlayModeF = (TextBase)value;
				break;
			case 6:
				m_isSelectingButton = (bool)value;
				break;
			case 7:
				isPressed = (bool)value;
				break;
			case 8:
				isClickAnywhere = (bool)value;
				break;
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level != 0)
			{
				// A nonzero level is handled the same way as in SetFastValue: the call goes down
				// one level.
				result = __n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				switch (token)
				{
				case 1:
					result = parentClass;
					break;
				case 2:
					result = tf_HintXBoxPlayModeF;
					break;
				case 3:
					result = list_HintXBoxPlayModeF;
					break;
				case 4:
					result = mc_BoxHintXBoxPlayModeF;
					break;
				case 5:
					result = tf_curHintXBoxPlayModeF;
					break;
				case 6:
					result = m_isSelectingButton;
					break;
				case 7:
					result = isPressed;
					break;
				case 8:
					result = isClickAnywhere;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			return result;
		}

		/// <summary>
		/// Synchronized makes a static method lock on the type, so the lazily built map is created
		/// by only one thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(8)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "parentClass")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "tf_HintXBoxPlayModeF")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "list_HintXBoxPlayModeF")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "mc_BoxHintXBoxPlayModeF")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "tf_curHintXBoxPlayModeF")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "m_isSelectingButton")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "isPressed")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.HintXBoxPlayModeF", "isClickAnywhere")] = 8
				};
			}
			int result;
			// An unknown key is passed to Sprite with the level raised by one.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				return Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			// The level is packed above bit 24. For example, token 3 at level 2 gives 3 | (2 <<
			// 24) = 33554435.
			return result | (level << 24);
		}
	}
}
