/*
 * Sequence block that routes flow by the CharacterType of a connected character object. Init adds
 * one action output per CharacterType value. Run reads the character parameter and fires an event
 * for every output whose flag the character's CharacterComponent has; otherwise it leaves through
 * the NotCharacter output. The output events reach the script context through the handler that
 * Init(IScriptContext) subscribes.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("CharacterType Switch", "Skills")]
    class SkillCharacterTypeSwitchBlock : ActionBlock
    {
        /// <summary>
        /// Filled once by Init; a non-empty map means the per-type outputs already exist.
        /// </summary>
        private Dictionary<CharacterType, Connection> connectionsByCharacterType = new Dictionary<CharacterType, Connection>();

        private Connection inConnection;
        private Connection defaultConnection;
        private Connection characterInputConnection;
        public event EventTriggeredEventHandler EventTriggered;

        public SkillCharacterTypeSwitchBlock()
        {
            Text = "CharacterType Switch";

            this.inConnection = AddInput("in");
            this.defaultConnection = AddOutput("NotCharacter");
            this.characterInputConnection = AddParameter("character",typeof(GameObject),false);
        }

        public override void Init()
        {
            base.Init();

            // Keeps a second Init from adding the per-type connections again; Dictionary.Add would
            // also throw on a repeated type.
            if (connectionsByCharacterType.Count != 0)
            {
                return;
            }

            // Connection order: info, in, character parameter, one output per type in enum order,
            // then the NotCharacter output last.
            var connections = new List<Connection>() { InfoConnection, inConnection, characterInputConnection };
            foreach (CharacterType characterType in Enum.GetValues(typeof(CharacterType)))
            {
                Connection c = new Connection(characterType.ToString(), this, ConnectionType.Action);
                connections.Add(c);
                connectionsByCharacterType.Add(characterType, c);
            }
            connections.Add(defaultConnection);

            RefreshConnections(connections);
        }

        public override void Init(IScriptContext context)
        {
            // Each call adds another subscription, so a block initialised for several contexts
            // raises its events to all of them.
            EventTriggered += context.scriptContext_EventTriggered;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
			if(characterInputConnection.Connected) {
				GameObject character = characterInputConnection.GetValue(context) as GameObject;
				if(character!=null) {
                
					CharacterComponent charComp = character.GetComponent<CharacterComponent>();
				    if(charComp!= null) {
						foreach (var pair in connectionsByCharacterType)
						{
							// HasFlag lets one character match several types, and each match fires
							// its own output; a type whose value is zero would match every
							// character.
							if (charComp.CharacterType.HasFlag(pair.Key))
							{
								EventTriggered?.Invoke(this, new EventTriggeredEventArgs(pair.Value, null, new Dictionary<Connection, object>()));
							}
						}
						// After the events the block ends with no next connection, even if no flag
						// matched.
						result.Set(null, BehaviorTreeFlowResult.Completed, true);
                        return;
                    }
				}
			}
			// Reached when the parameter is unconnected, the value is not a GameObject, or it has
			// no CharacterComponent.
			result.Set(defaultConnection, BehaviorTreeFlowResult.Completed, true);
        }
    }
}
