/*
 * A debug screen that moves game progression to a chosen mission. Three lists drive it: level-type
 * buttons, difficulty buttons, and a scrollable list of DebugScenarioItem rows that each hold
 * their own mission buttons. Choosing a type or difficulty updates CurrentLevelType or
 * CurrentDifficulty and resets the levels count, and LevelsItemDataHandler fills each row. Tapping
 * a mission calls GameplayBridge.DebugSkipProgression and redraws the rows in the callback. Init
 * must run before OnFocusIn, because it creates the lists and fetches the bridge.
 */
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Debug
{

public class SkipProgression : MenuBase
{
	private GameplayBridge _gameplayBridge;

	/// <summary>
	/// Holds the scenario being bound while LevelsItemDataHandler runs, so that
	/// MissionItemDataHandler can read it; it is reset to null when that handler ends.
	/// </summary>
	private ScenarioVO _tempScenario;

	private Sprite mc_content;

	private PlaceholderButton btn_reset;

	private ListBase list_levelType;

	private ListBase list_difficulty;

	private ScrollableListBase list_levels;

	/// <summary>
	/// Reset to Mission and Normal on every focus-in; together they choose which scenarios load and
	/// which difficulty unlock and completion state is read for.
	/// </summary>
	public LevelType CurrentLevelType { get; set; }

	public Difficulty CurrentDifficulty { get; set; }

	public SkipProgression()
	{
		TitleStrId = "Skip Progression";
		Name = "menu_skipProgression";
	}

	protected override void Init()
	{
		base.Init();
		mc_content = new Sprite();
		mc_content.Name = "mc_content";
		AddChild(mc_content);
		// The scroll viewport is the master stage size less 100 across and 200 down.
		Rectangle scrollBounds = new Rectangle(0f, 0f, Config.Global.Master.Width - 100f, Config.Global.Master.Height - 200f);
		list_levels = new UserInterface.Components.ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(DebugScenarioItem), scrollBounds, null, 1f, 1, 0f, 15f, false, 0.1f, 0.1f, 0.75f, 20f);
		list_levels.Name = "list_levels";
		list_levels.X = 50f;
		list_levels.Y = 350f;
		mc_content.AddChild(list_levels);
		list_difficulty = new ListBase();
		list_difficulty.Name = "list_difficulty";
		list_difficulty.X = 50f;
		list_difficulty.Y = 290f;
		list_difficulty.CreateItemFunction = DifficultyCreateItemHandler;
		mc_content.AddChild(list_difficulty);
		list_levelType = new ListBase();
		list_levelType.Name = "list_levelType";
		list_levelType.X = 50f;
		list_levelType.Y = 150f;
		list_levelType.CreateItemFunction = LevelTypeItemCreationHandler;
		mc_content.AddChild(list_levelType);
		btn_reset = new PlaceholderButton(300f, 100f, 14011570u);
		btn_reset.Name = "btn_reset";
		btn_reset.X = 1710f;
		btn_reset.Y = 150f;
		btn_reset.Label = "Reset Profile";
		btn_reset.MouseEnabled = false;
		mc_content.ScaleX = (mc_content.ScaleY = 0.85f);
		// OnFocusIn and every data handler call through this bridge, and Destroy drops it.
		_gameplayBridge = Root.GetBridge<GameplayBridge>();
	}

	protected override void Destroy()
	{
		base.Destroy();
		_gameplayBridge = null;
	}

	protected override void RegisterFocusedListeners()
	{
		base.RegisterFocusedListeners();
		// Every subscription here has a matching removal in UnregisterFocusedListeners; keep the
		// two in step, or a handler will fire twice or stay attached after focus leaves.
		btn_reset.TouchEnd += ResetTouchEndHandler;
		list_levelType.ItemData += LevelTypeItemDataHandler;
		list_levelType.ItemTouchEnd += LevelTypeItemTouchEndHandler;
		list_levelType.ItemSelect += LevelTypeItemSelectionHandler;
		list_levelType.ItemDeselect += LevelTypeItemSelectionHandler;
		list_difficulty.ItemData += DifficultyItemDataHandler;
		list_difficulty.ItemTouchEnd += DifficultyItemTouchEndHandler;
		list_difficulty.ItemSelect += DifficultyItemSelectionHandler;
		list_difficulty.ItemDeselect += DifficultyItemSelectionHandler;
		list_levels.ItemData += LevelsItemDataHandler;
	}

	protected override void UnregisterFocusedListeners()
	{
		base.UnregisterFocusedListeners();
		btn_reset.TouchEnd -= ResetTouchEndHandler;
		list_levelType.ItemData -= LevelTypeItemDataHandler;
		list_levelType.ItemTouchEnd -= LevelTypeItemTouchEndHandler;
		list_levelType.ItemSelect -= LevelTypeItemSelectionHandler;
		list_levelType.ItemDeselect -= LevelTypeItemSelectionHandler;
		list_difficulty.ItemData -= DifficultyItemDataHandler;
		list_difficulty.ItemTouchEnd -= DifficultyItemTouchEndHandler;
		list_difficulty.ItemSelect -= DifficultyItemSelectionHandler;
		list_difficulty.ItemDeselect -= DifficultyItemSelectionHandler;
		list_levels.ItemData -= LevelsItemDataHandler;
	}

	protected override void OnFocusIn(object sender, System.EventArgs e)
	{
		base.OnFocusIn(sender, e);
		CurrentLevelType = LevelType.Mission;
		CurrentDifficulty = Difficulty.Normal;
		list_levelType.ItemCount = System.Enum.GetNames(typeof(LevelType)).Length;
		list_difficulty.ItemCount = 4;
		// Uses the plain scenario count, because CurrentLevelType was just set to Mission.
		list_levels.ItemCount = _gameplayBridge.GetScenarioCount(CurrentLevelType);
		list_levelType.SelectedIndex = 0;
		list_difficulty.SelectedIndex = 0;
	}

	private void ResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
	{
	}

	private DisplayObject LevelTypeItemCreationHandler(int itemIndex, params object[] args)
	{
		PlaceholderButton obj = new PlaceholderButton(300f, 100f, 14011570u);
		obj.Name = "item_" + itemIndex;
		// Buttons sit side by side with a 10-unit gap; at a width of 300, button 2 starts at X
		// 620.
		obj.X = (obj.Width + 10f) * itemIndex;
		obj.Textfield.TextColor = 3814706u;
		return obj;
	}

	private void LevelTypeItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		(e.DisplayItem as PlaceholderButton).Label = ((LevelType)e.ItemIndex).ToString();
	}

	private void LevelTypeItemSelectionHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		(e.DisplayItem as PlaceholderButton).MouseEnabled = list_levelType.SelectedIndex != e.ItemIndex;
	}

	private void LevelTypeItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		// A type change puts difficulty back to Normal and redraws the difficulty buttons with the
		// first one selected.
		CurrentDifficulty = Difficulty.Normal;
		CurrentLevelType = (LevelType)e.ItemIndex;
		list_difficulty.DisplayList();
		list_difficulty.SelectedIndex = 0;
		// For dungeons the difficulty row is hidden (difficulty stays Normal), and the count comes
		// from the active dungeon ID list rather than the scenario count.
		if (CurrentLevelType == LevelType.Dungeon)
		{
			list_difficulty.Visible = false;
			list_levels.ItemCount = _gameplayBridge.GetActiveDungeonScenarioIDs(true).Count;
		}
		else
		{
			list_difficulty.Visible = true;
			list_levels.ItemCount = _gameplayBridge.GetScenarioCount(CurrentLevelType);
		}
	}

	private DisplayObject DifficultyCreateItemHandler(int itemIndex, params object[] args)
	{
		PlaceholderButton obj = new PlaceholderButton(300f, 50f, 14216853u);
		obj.Name = "item_" + itemIndex;
		obj.X = (obj.Width + 10f) * itemIndex;
		obj.Textfield.TextColor = 3814706u;
		return obj;
	}

	private void DifficultyItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		PlaceholderButton button = e.DisplayItem as PlaceholderButton;
		// Set here too, not only in the selection handler, so that buttons redrawn by DisplayList
		// get the right enabled state.
		button.MouseEnabled = list_difficulty.SelectedIndex != e.ItemIndex;
		// Index maps to Normal, Hard, Hell in that order; DifficultyItemTouchEndHandler uses the
		// same mapping, so the two switches must change together.
		switch (e.ItemIndex)
		{
		case 0:
			button.Label = Difficulty.Normal.ToString();
			break;
		case 1:
			button.Label = Difficulty.Hard.ToString();
			break;
		case 2:
			button.Label = Difficulty.Hell.ToString();
			break;
		}
	}

	private void DifficultyItemSelectionHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		(e.DisplayItem as PlaceholderButton).MouseEnabled = list_difficulty.SelectedIndex != e.ItemIndex;
	}

	private void DifficultyItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		switch (e.ItemIndex)
		{
		case 0:
			CurrentDifficulty = Difficulty.Normal;
			break;
		case 1:
			CurrentDifficulty = Difficulty.Hard;
			break;
		case 2:
			CurrentDifficulty = Difficulty.Hell;
			break;
		}
		// Same count rule as a type change: dungeons count the active dungeon IDs, and other types
		// use the scenario count.
		if (CurrentLevelType == LevelType.Dungeon)
		{
			list_levels.ItemCount = _gameplayBridge.GetActiveDungeonScenarioIDs(true).Count;
		}
		else
		{
			list_levels.ItemCount = _gameplayBridge.GetScenarioCount(CurrentLevelType);
		}
	}

	private void LevelsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		DebugScenarioItem scenario = e.DisplayItem as DebugScenarioItem;
		// Dungeon rows take their ID from the active dungeon list by row index; other types use
		// numeric IDs that start at 1, so row 0 asks for scenario "1".
		if (CurrentLevelType == LevelType.Dungeon)
		{
			_tempScenario = _gameplayBridge.GetScenario(LevelType.Dungeon, _gameplayBridge.GetActiveDungeonScenarioIDs(true)[e.ItemIndex]);
		}
		else
		{
			_tempScenario = _gameplayBridge.GetScenario(CurrentLevelType, (e.ItemIndex + 1).ToString());
		}
		scenario.ScenarioVo = _tempScenario;
		scenario.tf_scenario.StringID = _tempScenario.ScenarioNameStrID;
		// MissionItemDataHandler reads _tempScenario, so it is attached only around the ItemCount
		// assignment and removed before _tempScenario is cleared. The tap handler is removed
		// before it is added, so a reused row never holds it twice.
		scenario.list_missions.ItemData += MissionItemDataHandler;
		scenario.list_missions.ItemCount = _tempScenario.MissionCount;
		scenario.list_missions.ItemTap -= MissionsItemTapHandler;
		scenario.list_missions.ItemTap += MissionsItemTapHandler;
		scenario.list_missions.ItemData -= MissionItemDataHandler;
		_tempScenario = null;
	}

	private void MissionItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		SkipProgressionItem item = e.DisplayItem as SkipProgressionItem;
		// Each item keeps its own scenario, so the tap handler works without _tempScenario.
		item.ScenarioVo = _tempScenario;
		// Scenario IDs are 1-based here, so "3" becomes index 2. This only feeds the tower
		// floor numbering.
		item.Label = GetMissionName(e.ItemIndex, System.Convert.ToInt32(_tempScenario.ScenarioID) - 1);
		// Both flags use the current type and difficulty plus the mission at this row; setting
		// either one recolours the button.
		item.IsUnlocked = _gameplayBridge.IsMissionUnlocked(CurrentLevelType, _tempScenario.ScenarioID, _tempScenario.Missions[e.ItemIndex].Mission, CurrentDifficulty);
		item.IsCompleted = _gameplayBridge.IsMissionCompleted(CurrentLevelType, _tempScenario.ScenarioID, _tempScenario.Missions[e.ItemIndex].Mission, CurrentDifficulty);
	}

	private void MissionsItemTapHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
	{
		SkipProgressionItem item = e.DisplayItem as SkipProgressionItem;
		// The scenario number from GetScenarioInt is lowered by one, so scenario 3 becomes index
		// 2; the mission index is the row index.
		int scenarioIndex = item.ScenarioVo.GetScenarioInt() - 1;
		int missionIndex = e.ItemIndex;
		// A locked first mission is sent as -1; every other tap passes the row index unchanged.
		if (missionIndex == 0 && !item.IsUnlocked)
		{
			missionIndex = -1;
		}
		_gameplayBridge.DebugSkipProgression(SkipProgressionCallback, CurrentLevelType, scenarioIndex, missionIndex, CurrentDifficulty);
		// The rows are redrawn from index 0 at once, and redrawn again from the current scroll
		// value when the callback reports success.
		list_levels.DisplayList(0);
	}

	private void SkipProgressionCallback(bool success)
	{
		if (success)
		{
			// On success the rows are redrawn from list_levels.Value so the new unlock and
			// completion states show; on failure a generic alert appears instead.
			list_levels?.DisplayList(list_levels.Value);
		}
		else
		{
			Root?.GetControl<GenericAlert>().Alert("Something went wrong ... sorry.", "", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
		}
	}

	private string GetMissionName(int index, int scenarioIndex)
	{
		// Labels count from 1. Tower floors run on across scenarios in blocks of ten:
		// scenarioIndex 2 with index 3 gives Floor 24.
		switch (CurrentLevelType)
		{
		case LevelType.Dungeon:
			return "Basement " + (index + 1);
		case LevelType.Rivals:
			return "Rival #" + (index + 1);
		case LevelType.Tower:
			return "Floor " + (scenarioIndex * 10 + index + 1);
		default:
			return "Mission " + (index + 1);
		}
	}
}
}
