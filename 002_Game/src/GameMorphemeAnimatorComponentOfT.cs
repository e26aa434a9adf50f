using System;
using System.Collections.Generic;
using Ixtarex.Engine;
#if USE_MORPHEME
using Ixtarex.Engine.Morpheme;
#endif
using Ixtarex.Sequences;

namespace Game
{
	public abstract class GameMorphemeAnimatorComponent<ControlParameterEnum, MessageEnum> : GameMorphemeAnimatorComponent
	{
		static GameMorphemeAnimatorComponent()
		{
			if(typeof(ControlParameterEnum).IsEnum == false || typeof(MessageEnum).IsEnum == false)
			{
				throw new InvalidOperationException("GameMorphemeAnimatorComponent can only take enum as its generic type");
			}
		}

		public event EventHandler<MessageEnum> MorphemeMessageSentEvent;
		
		protected List<int> morphemeIds = new List<int>();
		protected List<int> morphemeMessages = new List<int>();
		
		virtual protected void SetupSerializationValue(ControlParameterEnum morphemeID)
		{
		}
		
		public override void InitNodeId()
		{
			morphemeIds.Clear();
			foreach (ControlParameterEnum ctrlParamEnum in Enum.GetValues(typeof(ControlParameterEnum)))
			{
				int nodeId = Morpheme.GetNodeIDFromNodeName("ControlParameters|" + ctrlParamEnum.ToString());
				morphemeIds.Add(nodeId);
			}
			
			morphemeMessages.Clear();
			foreach (MessageEnum message in Enum.GetValues(typeof(MessageEnum)))
			{
				int messageId = Morpheme.GetMessageId(message.ToString());
				morphemeMessages.Add(messageId);
			}
		}
		
		public override void InitNetworkSerialization()
		{
			Morpheme.InitNetworkSerialization();
			Morpheme.SetAllControlParamSerialization(false);
			foreach (ControlParameterEnum ctrlParamEnum in Enum.GetValues(typeof(ControlParameterEnum)))
			{
				SetupSerializationValue(ctrlParamEnum);
			}
			Morpheme.InitNetworkSerializationPacket();
		}
		
		[Scriptable]
		virtual public void SendMorphemeMessage(MessageEnum msgID)
		{
			if(Morpheme != null && Morpheme.IsRegistered)
			{
				int messageID = GetMessageID(msgID);
				if(messageID >= 0)
				{
					Morpheme.SendMessage(messageID);
					if (MorphemeMessageSentEvent != null)
						MorphemeMessageSentEvent(this, msgID);
				}
			}
		}

		[Scriptable]
		public float GetFloat(ControlParameterEnum param)
		{
			int morphemeId = GetControlParameterID(param);
			if(Morpheme != null && morphemeId < 65535)
			{
				return Morpheme.GetFloat(morphemeId);
			}
			return 0;
		}
		
		[Scriptable]
		public void SetFloat(ControlParameterEnum param, float value)
		{
			int morphemeId = GetControlParameterID(param);
			if(Morpheme != null && morphemeId < 65535)
			{
				Morpheme.SetFloat(morphemeId, value);
			}
		}
		
		[Scriptable]
		public int GetInt(ControlParameterEnum param)
		{
			int morphemeId = GetControlParameterID(param);
			if(Morpheme != null && morphemeId < 65535)
			{
				return Morpheme.GetInt(morphemeId);
			}
			return 0;
		}
		
		[Scriptable]
		public void SetInt(ControlParameterEnum param, int value)
		{
			int morphemeId = GetControlParameterID(param);
			if(Morpheme != null && morphemeId < 65535)
			{
				Morpheme.SetInt(morphemeId, value);
			}
		}

		[Scriptable]
		public bool GetBool(ControlParameterEnum param)
		{
			int morphemeId = GetControlParameterID(param);
			if (Morpheme != null && morphemeId < 65535)
			{
				return Morpheme.GetBool(morphemeId);
			}
			return false;
		}

		[Scriptable]
		public void SetBool(ControlParameterEnum param, bool value)
		{
			int morphemeId = GetControlParameterID(param);
			if (Morpheme != null && morphemeId < 65535)
			{
				Morpheme.SetBool(morphemeId, value);
			}
		}

		[Scriptable]
		public Vector3 GetVector3(ControlParameterEnum param)
		{
			int morphemeId = GetControlParameterID(param);
			if (Morpheme != null && morphemeId < 65535)
			{
				return Morpheme.GetVector3(morphemeId);
			}

			return Vector3.Zero;
		}

		[Scriptable]
		public void SetVector3(ControlParameterEnum param, Vector3 value)
		{
			int morphemeId = GetControlParameterID(param);
			if (Morpheme != null && morphemeId < 65535)
			{
				Morpheme.SetVector3(morphemeId, value);
			}
		}

		protected abstract int GetMessageID(MessageEnum message);
		protected abstract int GetControlParameterID(ControlParameterEnum controlParameter);
	}
}
