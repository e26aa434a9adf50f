/*
 * Checks the HUD's talent choice: ChooseMOBATalent raises MOBATalentRequireSelectionEvent with the
 * offered talents and a ChoiceMethod callback, and returns a task that stays pending until that
 * callback picks a talent, which becomes its result; a cancelled token completes it with null
 * instead.
 */
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.UserInterface.Menus
{
	public class HudTalentChoiceTests
	{
		/// <summary>
		/// A new World on each call keeps the tests from sharing a HUD.
		/// </summary>
		static HudComponent Hud() => new World().Root.AddGameObject("UI").AddComponent<HudComponent>();

		[Fact]
		public async Task TheGamesTalentChoiceEndsWithTheTalentTheHudPicksAndWithNoneWhenCancelled()
		{
			HudComponent hud = Hud();
			MOBATalent[] talents = { new MOBATalent { TalentName = "left" }, new MOBATalent { TalentName = "right" } };
			HudComponent.MOBATalentRequireSelectionEventArgs asked = null;
			hud.MOBATalentRequireSelectionEvent += (sender, e) => asked = e;

			Task<MOBATalent> choice = hud.ChooseMOBATalent(talents, CancellationToken.None);
			Assert.Same(talents, asked.TalentsToChooseFrom);
			Assert.False(choice.IsCompleted);
			asked.ChoiceMethod(talents[1]);
			Assert.Same(talents[1], await choice);

			CancellationTokenSource cancel = new CancellationTokenSource();
			choice = hud.ChooseMOBATalent(talents, cancel.Token);
			cancel.Cancel();
			Assert.Null(await choice);
		}
	}
}
