using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Makes each player's CRM object when the player's profile loads (on a server, for the
	/// sessions that need one) and hands point cuts to the player's CRM component.
	/// </summary>
	public class CrmManager : ManagerBase
	{
		public CrmManager()
		{
			UserComponentTypes.Add(typeof(CRMComponent));
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
		{
			var session = e.Profile.Session;
			if (session != null && NeedsCrmForSession(session))
				CreateUserObjectAsync(session, World.LevelCancellationToken).FireAndForgetTask();
		}

		public Task<GameObject> CreateCrm(Session session, CancellationToken ct)
		{
			return CreateUserObjectAsync(session, ct);
		}

		protected virtual CrmStandardData GetStandardData(Session session)
		{
			return GetUserComponent<ICrmStandardDataProvider>(session.FedId)?.CrmStandardData;
		}

		protected virtual bool NeedsCrmForSession(Session session)
		{
			return true;
		}

		/// <summary>
		/// Queues the point cut on the player's CRM component, if the player has one.
		/// </summary>
		public void Pointcut(PointCutTrigger trigger, Credential fedId)
		{
			GetUserComponent<IPointCut>(fedId)?.TriggerPointCut(trigger);
		}
	}
}
