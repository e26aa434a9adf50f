using UserInterface.Assets;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// The button of a row's one action (attack, claim, ...): a large orange button whose label is
	/// the string id it is made with. The input helper always counts it as reachable on screen.
	/// </summary>
	public class ActionButton : SimpleButton
	{
		public ActionButton(string labelId) : base(commonButton.btn_large_orange)
		{
			LabelID = labelId;
		}
	}
}
