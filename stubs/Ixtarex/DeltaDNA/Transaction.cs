// Stand-in for the analytics SDK (DeltaDNA): the "transaction" event, what was received for what was spent.
namespace Ixtarex.DeltaDNA
{
	public class Transaction : GameEvent<Transaction>
	{
		public Transaction(string name, string type, Product productsReceived, Product productsSpent) : base("transaction")
		{
			AddParam("transactionName", name);
			AddParam("transactionType", type);
			AddParam("productsReceived", productsReceived);
			AddParam("productsSpent", productsSpent);
		}
	}
}
