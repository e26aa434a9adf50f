using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// The story dialog popup, pushed with its DialogComponent.DialogTrigger (plain): the current
	/// mission's dialog lines for that trigger, as the mission bridge reads them from the narrative
	/// tables, one at a time (the speaking character on its side, its name and its line); a touch
	/// shows the next line. After the last one the popup closes, and a mission's start dialog goes
	/// on to the team selection that it came before, its end dialog to the victory.
	/// </summary>
	public class Dialog : PopUpMenu
	{
		private DialogComponent.DialogTrigger _trigger;
		// A won mission's result parameters (its time), which the victory after the end dialog shows.
		private ActionResult.ResultScreenParams _resultParams;
		private List<DialogComponent.Dialog> _lines = new List<DialogComponent.Dialog>();
		private int _lineIndex;

		private DialogCharacter mc_character;
		private TextBase tf_name;
		private TextBase tf_line;

		public Dialog()
		{
			Name = "menu_dialog";

			mc_character = new DialogCharacter();
			mc_character.Name = "mc_character";
			mc_content.AddChild(mc_character);

			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.Y = 700f;
			tf_name.Width = 800f;
			tf_name.FontSize = 45;
			mc_content.AddChild(tf_name);

			tf_line = new TextBase();
			tf_line.Name = "tf_line";
			tf_line.Y = 770f;
			tf_line.Width = 1600f;
			tf_line.Multiline = true;
			tf_line.FontSize = 40;
			mc_content.AddChild(tf_line);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// The HUD leaves for the end dialog with its result parameters.
			_resultParams = e.Param as ActionResult.ResultScreenParams;
			_trigger = e.Param is DialogComponent.DialogTrigger trigger ? trigger : _resultParams != null ? DialogComponent.DialogTrigger.EndMission : DialogComponent.DialogTrigger.StartMission;
			_lines = Root.GetBridge<MissionBridge>().GetMissionDialogs("unassigned", "unassigned", _trigger);
			_lineIndex = 0;
			ShowLine();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			TouchEnd += NextLineTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			TouchEnd -= NextLineTouchEndHandler;
		}

		private void ShowLine()
		{
			if (_lineIndex >= _lines.Count)
			{
				Close();
				return;
			}

			DialogComponent.Dialog line = _lines[_lineIndex];
			DialogComponent.Character character = line.CharacterObj;
			if (character != null)
			{
				mc_character.VO = new DialogVO { AssetPath = character.ImagePath, PositionX = character.PositionX, PositionY = character.PositionY, Scale = character.Scale, RotationY = character.RotationY, Align = (DialogAlign)line.PortraitAlign };
				mc_character.LoadImage(character.ImagePath);
				tf_name.StringID = character.NameStringID;
			}
			tf_line.StringID = line.DescStringID;
		}

		private void NextLineTouchEndHandler(object sender, TouchEventArgs e)
		{
			_lineIndex++;
			ShowLine();
		}

		private void Close()
		{
			// Popped, the dialog has no stack any more: the team selection goes on the one it was in.
			MenuStack stack = MenuStack;
			stack.Pop();
			if (_trigger == DialogComponent.DialogTrigger.StartMission)
			{
				stack.Push(typeof(TeamSelection.TeamSelection));
			}
			else if (_trigger == DialogComponent.DialogTrigger.EndMission)
			{
				// A won mission's HUD shows its end dialog in place of the victory, which follows it.
				stack.Push(typeof(ActionResult.Victory), _resultParams);
			}
		}
	}
}
