/*
 * Defines a TransactionResult subtype that adds an integer Res, and an IDisposable type whose
 * constructor stores an isVisible flag that defaults to true.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Logs;

namespace Game
{
	public class StartTransactionResult : TransactionResult
	{
		public int Res {get;set;}
	}
	
	public class ShowTransactionThrobber : IDisposable
	{
		static readonly string Name = "transaction";
		HudComponent.ShowThrobberDelegate throbber;
		bool isVisible = false;

		public ShowTransactionThrobber(World world, bool isVisible = true)
		{
			this.isVisible = isVisible;
		}

		void IDisposable.Dispose()
		{
		}
	}
}
