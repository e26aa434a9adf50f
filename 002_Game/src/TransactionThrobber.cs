/*
 * Invokes the HUD's throbber under the name "transaction" with the given flag on construction and
 * with the opposite flag on disposal, so a using block around a transaction shows it and hides it
 * at the end. Without a HudComponent nothing happens.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	public class TransactionThrobber : IDisposable
	{
		private static readonly string Name = "transaction";

		// ----- delegates
		private HudComponent.ShowThrobberDelegate throbber;
		private bool isVisible;

		public TransactionThrobber(World world, bool isVisible = true)
		{
			this.isVisible = isVisible;

			var hudComp = world.GetGlobalComponent<HudComponent>();
			throbber = hudComp?.OnShowThrobber;
			throbber?.Invoke(isVisible, Name, true);
		}

		void IDisposable.Dispose()
		{
			throbber?.Invoke(!isVisible, Name, true);
		}

		public static TransactionThrobber ScopedShow(World world){
			return new TransactionThrobber (world, true);
		}
	}
}
