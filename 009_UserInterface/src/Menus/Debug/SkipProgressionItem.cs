/*
 * A mission button whose look follows two flags: setting IsUnlocked or IsCompleted stores the
 * value and calls RefreshDisplay at once.
 */
using UserInterface.Bridges.Mission.VO;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Debug
{

public class SkipProgressionItem : PlaceholderButton
{
	private bool _isUnlocked;

	private bool _isCompleted;

	public bool IsUnlocked
	{
		get
		{
			return _isUnlocked;
		}
		set
		{
			_isUnlocked = value;
			RefreshDisplay();
		}
	}

	public bool IsCompleted
	{
		get
		{
			return _isCompleted;
		}
		set
		{
			_isCompleted = value;
			RefreshDisplay();
		}
	}

	public ScenarioVO ScenarioVo { get; internal set; }

	public SkipProgressionItem()
	{
	}

	public SkipProgressionItem(float width = 412f, float height = 138f, uint color = 13853440u, int labelSize = 50, bool isCentered = false)
		: base(width, height, color, labelSize, isCentered)
	{
	}

	/// <summary>
	/// Completed buttons stop taking input. Only an unlocked button that isn't completed gets the
	/// highlight colour and full content alpha; every other button goes back to the constructor's
	/// default colour.
	/// </summary>
	private void RefreshDisplay()
	{
		MouseEnabled = !IsCompleted;
		if (!IsCompleted && IsUnlocked)
		{
			Color = 16711680u;
			base.Content.Alpha = 1f;
		}
		else
		{
			Color = 13853440u;
		}
	}
}
}
