using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A weapon of a character's visual that falls with physics while its character is dead: its
	/// rigid body and colliders run only then.
	/// </summary>
	[Component("Character/Weapon Rigid Body", false)]
	public class WeaponRigidBodyComponent : Component
	{
		public void UpdateStatus(bool isDead)
		{
			RigidBodyComponent body = GetComponent<RigidBodyComponent>();
			if (body == null)
			{
				return;
			}
			body.Enabled = isDead;
			body.Colliders.ForEach(x => x.Enabled = isDead);
			if (isDead)
			{
				body.SyncFromGameObject();
			}
		}
	}
}
