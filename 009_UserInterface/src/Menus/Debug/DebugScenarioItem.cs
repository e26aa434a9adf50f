/*
 * A debug row for one scenario: a multiline title at the top and, 100 units below it, a list of
 * mission buttons built by MissionsItemCreationHandler. SkipProgression fills ScenarioVo, the
 * title string and the mission count.
 */
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Debug
{
public class DebugScenarioItem : Sprite
{
	public ScenarioVO ScenarioVo;

	public TextBase tf_scenario;

	public ListBase list_missions;

	public DebugScenarioItem()
	{
		list_missions = new ListBase();
		list_missions.Name = "list_missions";
		list_missions.X = 0f;
		list_missions.Y = 100f;
		list_missions.CreateItemFunction = MissionsItemCreationHandler;
		AddChild(list_missions);
		tf_scenario = new TextBase();
		tf_scenario.Name = "tf_scenario";
		tf_scenario.X = 0f;
		tf_scenario.Y = 0f;
		tf_scenario.Width = 290f;
		tf_scenario.Height = 100f;
		tf_scenario.FontName = "Roboto";
		tf_scenario.FontSize = 30;
		tf_scenario.TextColor = 15396086u;
		tf_scenario.Multiline = true;
		AddChild(tf_scenario);
	}

	/// <summary>
	/// Mission buttons are stacked down the row with a 10-unit gap and indented 25; with a Height
	/// of 50, item 2 sits at Y 120.
	/// </summary>
	private DisplayObject MissionsItemCreationHandler(int itemIndex, params object[] args)
	{
		SkipProgressionItem item = new SkipProgressionItem(240f, 50f, 13853440u, 50, isCentered: false)
		{
			Name = "item_" + itemIndex,
			X = 25f
		};
		item.Y = (item.Height + 10f) * itemIndex;
		return item;
	}
}
}
