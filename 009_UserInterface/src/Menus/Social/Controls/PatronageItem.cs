using UserInterface.Menus.Quest.Controls;

namespace UserInterface.Menus.Social.Controls
{
	/// <summary>
	/// A patronage quest of the social screen (the quest bridge's third category), shown as a
	/// quest row.
	/// </summary>
	public class PatronageItem : QuestItem
	{
	}
}
