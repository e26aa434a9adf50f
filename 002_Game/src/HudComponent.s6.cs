using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class HudComponent
	{
		public delegate Task<MOBATalent> ChooseMOBATalentDelegate(MOBATalent[] talentsToChooseFrom, CancellationToken ct);

		/// <summary>
		/// The UI's talent choice, set by the UI.
		/// </summary>
		public ChooseMOBATalentDelegate OnChooseMOBATalent;

		/// <summary>
		/// The talent the player picks among these (the UI's choice, else the HUD's); with no UI to ask, none.
		/// </summary>
		public Task<MOBATalent> ChooseMOBATalent(MOBATalent[] talentsToChooseFrom, CancellationToken ct)
		{
			return OnChooseMOBATalent?.Invoke(talentsToChooseFrom, ct) ?? RequireMOBATalentSelection(talentsToChooseFrom, ct);
		}
	}
}
