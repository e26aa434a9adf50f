// Stand-in for the engine's animation-message attribute: names the animation state in which a
// message enum value is accepted, and what happens to it otherwise.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class ValidAnimationStateAttribute : Attribute
	{
		public enum ActionWhenNotValid
		{
			Discard,
		}

		public ValidAnimationStateAttribute(string state)
		{
			State = state;
		}

		public ValidAnimationStateAttribute(string state, ActionWhenNotValid whenNotValid)
			: this(state)
		{
			WhenNotValid = whenNotValid;
		}

		public string State { get; private set; }

		public ActionWhenNotValid? WhenNotValid { get; private set; }
	}
}
