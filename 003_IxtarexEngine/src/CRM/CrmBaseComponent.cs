namespace Ixtarex.Engine
{
	/// <summary>
	/// The base of a user's CRM component: a user component made by the CRM manager.
	/// </summary>
	public class CrmBaseComponent : UserComponentBase
	{
		/// <summary>
		/// The end of the fast access chain: a CRM component base has no members of its own to
		/// reach by token.
		/// </summary>
		protected static int GetFastTokenFromName(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			throw new Ixtarex.Aspects.FastAccessException(-1);
		}

		public void SetFastValue(int token, int level, object value)
		{
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		public object GetFastValue(int token, int level)
		{
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		public virtual void OnConstantUpdate()
		{
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			OnConstantUpdate();
		}
	}
}
