using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The base Character Animator component. This base class does not represent an actual way to animate a character, it only provides a based
	/// on which to implement one. A specific implementation of this base class will then be associated with a component type on a component
	/// by a data converter.
	/// </summary>
	[Component("Animation/Morpheme Character Animator", true)]
	public abstract class MorphemeCharacterAnimatorComponent : Component
	{
		#region Fields

		protected GameObject dummy;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Morpheme component associated with this character animator component
		/// </summary>
		[TemplateIgnore]
		public MorphemeComponent Morpheme { get; private set; }

		/// <summary>
		/// The index of the animation we want to play
		/// </summary>
		public virtual int AnimIndex { get; set; }

		/// <summary>
		/// Path to a dummy object, if necessary. This dummy is then used when playing root motion.
		/// </summary>
		public string DummyPath { get; set; }

		/// <summary>
		/// GameObject of the associated dummy, grabbed from DummyPath.
		/// </summary>
		[TemplateIgnore]
		[Browsable(false)]
		public GameObject Dummy
		{
			get
			{
				// The lookup result is cached. When DummyPath is null, or the object is not found,
				// the lookup is retried on every access because dummy stays null.
				dummy = dummy ?? (DummyPath != null ? World.Root.FindObject(DummyPath) : null);
				return dummy;
			}
		}

		/// <summary>
		/// A dictionary conatining associations between a Morpheme Prediction Graph RootControlParameter index, and an int of an animIndex (see MorphemeManager.cs)
		/// </summary>
		public abstract Dictionary<int, string> AnimIndexToTagTable { get; }

		/// <summary>
		/// A dictionary conatining associations between an animIndex (see MorphemeManager.cs), and the RootControlParameter index of the Morpheme Prediction Graph
		/// </summary>
		[Browsable(false)]
		[TemplateIgnore]
		public abstract Dictionary<string, int> AnimIndex_Values { get; }

		#endregion // Properties

		#region Component Methods

		protected override void OnCreate()
		{
			base.OnCreate();
			// The MorphemeComponent is fetched before InitNodeId so that concrete implementations
			// can use Morpheme inside it. It may be null if no such component exists on the
			// object.
			Morpheme = GetComponent<MorphemeComponent>();
			InitNodeId();
		}

		#endregion // Component Methods

		#region Abstract methods

		/// <summary>
		/// Each Prediction Implementation has its own NodeID. Concrete implementation of this method set the good NodeId if applicable.
		/// </summary>
		public abstract void InitNodeId();

		/// <summary>
		/// This method is used to synchronize what's happening on server and clients. Concrete implementation describe what fields should be synchronized.
		/// </summary>
		public abstract void InitNetworkSerialization();

		/// <summary>
		/// This method is used to change the AnimationClip speed at runtime
		/// </summary>
		/// <param name="ratio">A speed ratio (1 mean normal speed)</param>
		public abstract void SetClipRatio(float ratio);

		#endregion // Abstract methods
	}
}
