/*
 * Stores the sequence file path after letting the world's global TutorialComponent, when one
 * exists, swap in another file name, and exposes that path to the token-based fast access
 * interface. ResolveFastToken maps the (type, member) key to token 1 and tags it with the class
 * level; GetFastValue and SetFastValue serve level 0 here and pass higher levels on.
 */
namespace Game
{
	using System.Runtime.CompilerServices;
	using global::Ixtarex.Aspects;
	using global::Ixtarex.Engine;
	using global::Ixtarex.Util;
	
	internal class GameSequenceComponent : global::Ixtarex.Engine.SequenceComponent, global::Ixtarex.Aspects.IFastAccess
	{
		[global::Ixtarex.Util.FileName("Sequence", "*.seq")]
		public override string SequencePath
		{
			get
			{
				return base.SequencePath;
			}
			set
			{
				string value_ = value;
				global::Game.TutorialComponent __iqv1 = base.World.GetGlobalComponent<Game.TutorialComponent>();
				// With no TutorialComponent registered the path is stored as given; otherwise
				// GetAltFilename may rewrite value_ through the ref argument.
				__iqv1?.GetAltFilename(ref value_);
				base.SequencePath = value_;
			}
		}

		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				this.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			global::Game.GameSequenceComponent _this = this;
			switch (token)
			{
				case 1:
				// Goes through the property setter, so fast-access writes also get the tutorial
				// file name substitution.
				_this.SequencePath = (string)value;
				break;
				default:
				throw new FastAccessException(token);
			}
		}
		
		object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			object return_;
			if (level != 0)
			{
				return_ = this.__n7e112281d370f3d69a0cd4d1(token, level - 1);
				return return_;
			}
			global::Game.GameSequenceComponent _this = this;
			switch (token)
			{
				case 1:
				return_ = _this.SequencePath;
				return return_;
				default:
				throw new FastAccessException(token);
			}
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
		{
			if (Game.GameSequenceComponent.__FastAccessMap == null)
			{
				Game.GameSequenceComponent.__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(1);
				Game.GameSequenceComponent.__FastAccessMap[new FastTokenKey("[Game.dll]Game.GameSequenceComponent", "SequencePath")] = 1;
			}
			int token;
			if (!Game.GameSequenceComponent.__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				// A key this class doesn't list is resolved by the base class with the level
				// raised by one.
				token = global::Ixtarex.Engine.SequenceComponent.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// Keys found here keep their level in bits 24 and up, e.g. token 1 at level 2
				// becomes 1 | (2 << 24) = 33554433.
				token |= level << 24;
			}
			return token;
		}
		
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
